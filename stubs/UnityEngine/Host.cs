// Stand-in only, no Unity counterpart: the engine's frame loop, message sending, coroutines and the
// destroy queue, driven by the host program (the start or a test) instead of the Unity player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// RunFrame plays one frame; Reset empties the scene between tests.
	/// </summary>
	public static class Host
	{
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Object> destroyQueue = new List<Object>();

		/// <summary>
		/// One frame: Start for new scripts, Update, coroutines, LateUpdate, OnGUI, then pending destroys.
		/// </summary>
		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.BeginFrame();
			List<Behaviour> live = LiveBehaviours();
			foreach(Behaviour b in live)
			{
				if(!b.started && IsLive(b))
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			SendToLive(live, "Update");
			foreach(Coroutine c in coroutines.ToArray())
			{
				c.Step();
			}
			coroutines.RemoveAll(delegate(Coroutine c) { return c.IsDone; });
			SendToLive(live, "LateUpdate");
			SendToLive(live, "OnGUI");
			// A Destroy called from OnDestroy joins the queue and goes in the same pass, as in Unity.
			while(destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				Object.DestroyImmediate(o);
			}
		}

		/// <summary>
		/// Runs frames of the given step until the seconds have passed.
		/// </summary>
		public static void RunSeconds(float seconds, float step)
		{
			for(float t = 0f; t < seconds - 0.0001f; t += step)
			{
				RunFrame(step);
			}
		}

		/// <summary>
		/// Sends OnApplicationPause(paused) to every live script, as the player does when the app goes to the background.
		/// </summary>
		public static void Pause(bool paused)
		{
			SendToLive(LiveBehaviours(), "OnApplicationPause", paused);
		}

		/// <summary>
		/// Destroys every object and resets time, input, coroutines and the loaded PlayerPrefs: a fresh start.
		/// </summary>
		public static void Reset()
		{
			foreach(GameObject go in GameObject.All.ToArray())
			{
				if(go.transform.parent == null)
				{
					Object.DestroyImmediate(go);
				}
			}
			GameObject.All.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
		}

		/// <summary>
		/// A finger touches the screen at the pixel position in the next frame.
		/// </summary>
		public static void TouchDown(int fingerId, Vector2 position)
		{
			Input.Inject(fingerId, position, TouchPhase.Began);
		}

		public static void TouchMove(int fingerId, Vector2 position)
		{
			Input.Inject(fingerId, position, TouchPhase.Moved);
		}

		public static void TouchUp(int fingerId)
		{
			Input.Inject(fingerId, Vector2.zero, TouchPhase.Ended);
		}

		/// <summary>
		/// The key goes down in the next frame and up in the one after; KeyCode.Escape is the hardware Back.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			Input.InjectKey(key);
		}

		internal static void QueueDestroy(Object obj)
		{
			if(!destroyQueue.Contains(obj))
			{
				destroyQueue.Add(obj);
			}
		}

		private static List<Behaviour> LiveBehaviours()
		{
			var list = new List<Behaviour>();
			foreach(GameObject go in GameObject.All.ToArray())
			{
				foreach(Component c in go.ComponentList)
				{
					var b = c as Behaviour;
					if(b != null && IsLive(b))
					{
						list.Add(b);
					}
				}
			}
			return list;
		}

		private static bool IsLive(Behaviour b)
		{
			return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
		}

		private static void SendToLive(List<Behaviour> live, string message, params object[] args)
		{
			foreach(Behaviour b in live)
			{
				if(IsLive(b) && (b.started || message == "OnApplicationPause"))
				{
					Send(b, message, args);
				}
			}
		}

		/// <summary>
		/// Awake once, then OnEnable when enabled, as Unity does when an object becomes active.
		/// </summary>
		internal static void Awaken(Behaviour b)
		{
			if(!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if(b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				Send(b, "OnEnable");
			}
		}

		/// <summary>
		/// Calls the script's method of that name (any visibility, declared on it or a base class), if it has one.
		/// </summary>
		internal static void Send(Behaviour target, string message, params object[] args)
		{
			MethodInfo method = FindMessage(target.GetType(), message);
			if(method == null)
			{
				return;
			}
			object[] callArgs = method.GetParameters().Length == 0 ? null : args;
			try
			{
				object result = method.Invoke(target, callArgs);
				var routine = result as IEnumerator;
				if(routine != null && target is MonoBehaviour)
				{
					StartCoroutine((MonoBehaviour)target, routine);
				}
			}
			catch(TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		private static MethodInfo FindMessage(Type type, string message)
		{
			Dictionary<string, MethodInfo> byName;
			if(!messages.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo>();
				messages[type] = byName;
			}
			MethodInfo method;
			if(!byName.TryGetValue(message, out method))
			{
				for(Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
				{
					foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if(m.Name == message && m.GetParameters().Length <= 1 && !m.IsAbstract)
						{
							method = m;
							break;
						}
					}
				}
				byName[message] = method;
			}
			return method;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine(owner, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		/// <summary>
		/// The next frame's OnGUI sees one click on the IMGUI button or toggle with this label.
		/// </summary>
		public static void ClickGUI(string label)
		{
			GUI.InjectClick(label);
		}
	}
}
