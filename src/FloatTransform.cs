using UnityEngine;

namespace ST
{
	/// <summary>
	/// Animates a float from one value to another, handing each value to onUpdate.
	/// </summary>
	public class FloatTransform : TimedTransform
	{
		private readonly float from;
		private readonly float to;
		private readonly ActionDelegate<float> onUpdate;

		public FloatTransform(float from, float to, float time, UnitFunction ease, ActionDelegate<float> onUpdate) : base(time, ease)
		{
			this.from = from;
			this.to = to;
			this.onUpdate = onUpdate;
		}

		protected override void Apply(GameObject obj, float progress)
		{
			onUpdate(progress == 1f ? to : from + (to - from) * progress);
		}
	}
}
