// Stand-in for UnityEngine.Coroutine: a running routine with its nested routines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Steps its routine once per frame; null waits a frame, WaitForSeconds waits for game time,
	/// another Coroutine or a CustomYieldInstruction waits until it is done, and an IEnumerator runs nested.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private object waitingFor;
		private float resumeTime;
		private bool done;
		private int lastFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			stack.Push(routine);
		}

		internal bool IsDone
		{
			get { return done; }
		}

		internal void Step()
		{
			if(done || lastFrame == Time.frameCount)
			{
				return;
			}
			lastFrame = Time.frameCount;
			if(Owner == null || !Owner.gameObject.activeInHierarchy)
			{
				done = true;
				return;
			}
			if(IsWaiting())
			{
				return;
			}
			waitingFor = null;
			while(!done)
			{
				IEnumerator top = stack.Peek();
				if(!top.MoveNext())
				{
					stack.Pop();
					done = stack.Count == 0;
					continue;
				}
				object current = top.Current;
				var nested = current as IEnumerator;
				if(nested != null)
				{
					stack.Push(nested);
					continue;
				}
				var seconds = current as WaitForSeconds;
				if(seconds != null)
				{
					resumeTime = Time.time + seconds.Seconds;
				}
				waitingFor = current;
				return;
			}
		}

		private bool IsWaiting()
		{
			if(waitingFor is WaitForSeconds)
			{
				return Time.time < resumeTime - 0.00001f;
			}
			var other = waitingFor as Coroutine;
			if(other != null)
			{
				return !other.done;
			}
			var custom = waitingFor as CustomYieldInstruction;
			return custom != null && custom.keepWaiting;
		}
	}
}
