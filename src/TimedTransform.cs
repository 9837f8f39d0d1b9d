using UnityEngine;

namespace ST
{
	/// <summary>
	/// A step of fixed duration. Apply gets the eased progress each frame, and exactly 1 at the end.
	/// </summary>
	public abstract class TimedTransform : ITransform
	{
		private readonly float time;
		private readonly UnitFunction ease;
		private float elapsed;

		protected TimedTransform(float time, UnitFunction ease)
		{
			this.time = time;
			this.ease = ease;
		}

		public void Begin(GameObject obj)
		{
			elapsed = 0f;
			TakeStart(obj);
		}

		public float Advance(GameObject obj, float deltaTime)
		{
			elapsed += deltaTime;
			if(elapsed >= time - 0.0001f)
			{
				Apply(obj, 1f);
				return Mathf.Max(0f, elapsed - time);
			}
			float t = elapsed / time;
			Apply(obj, ease == null ? t : ease(t));
			return -1f;
		}

		/// <summary>
		/// Reads the start values from the object.
		/// </summary>
		protected virtual void TakeStart(GameObject obj)
		{
		}

		/// <summary>
		/// Sets the object to the given progress (may leave 0..1 for overshooting easings).
		/// </summary>
		protected abstract void Apply(GameObject obj, float progress);

		/// <summary>
		/// Unclamped interpolation that gives b itself at progress 1.
		/// </summary>
		protected static Vector3 Lerp(Vector3 a, Vector3 b, float progress)
		{
			return progress == 1f ? b : a + (b - a) * progress;
		}
	}
}
