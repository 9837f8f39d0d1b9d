// Stand-in for UnityEngine.Input: touches and keys, as the host injected them through Host.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Each frame takes at most one injected change per finger and key.
	/// </summary>
	public static class Input
	{
		private static readonly List<Touch> current = new List<Touch>();
		private static readonly List<Touch> pending = new List<Touch>();
		private static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
		private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

		public static Touch[] touches
		{
			get { return current.ToArray(); }
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return up.Contains(key);
		}

		private static int FindFinger(List<Touch> list, int fingerId)
		{
			for(int i = 0; i < list.Count; i++)
			{
				if(list[i].fingerId == fingerId)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Queues a change of one finger; an Ended change keeps the finger's last position.
		/// </summary>
		internal static void Inject(int fingerId, Vector2 position, TouchPhase phase)
		{
			if(phase == TouchPhase.Ended)
			{
				int p = pending.FindLastIndex(delegate(Touch t) { return t.fingerId == fingerId; });
				int c = FindFinger(current, fingerId);
				position = p >= 0 ? pending[p].position : c >= 0 ? current[c].position : position;
			}
			var touch = new Touch();
			touch.fingerId = fingerId;
			touch.position = position;
			touch.phase = phase;
			pending.Add(touch);
		}

		internal static void InjectKey(KeyCode key)
		{
			pendingKeys.Add(key);
		}

		/// <summary>
		/// Ended touches leave, the others turn Stationary, then one pending change per finger applies.
		/// </summary>
		internal static void BeginFrame()
		{
			current.RemoveAll(delegate(Touch t) { return t.phase == TouchPhase.Ended; });
			for(int i = 0; i < current.Count; i++)
			{
				Touch t = current[i];
				t.phase = TouchPhase.Stationary;
				current[i] = t;
			}
			var applied = new HashSet<int>();
			for(int p = 0; p < pending.Count; p++)
			{
				Touch change = pending[p];
				if(applied.Contains(change.fingerId))
				{
					continue;
				}
				applied.Add(change.fingerId);
				pending.RemoveAt(p--);
				int i = FindFinger(current, change.fingerId);
				if(i >= 0)
				{
					current[i] = change;
				}
				else
				{
					current.Add(change);
				}
			}
			up.Clear();
			foreach(KeyCode k in down)
			{
				up.Add(k);
			}
			down.Clear();
			if(pendingKeys.Count > 0)
			{
				down.Add(pendingKeys[0]);
				pendingKeys.RemoveAt(0);
			}
		}

		internal static void Reset()
		{
			current.Clear();
			pending.Clear();
			pendingKeys.Clear();
			down.Clear();
			up.Clear();
		}
	}
}
