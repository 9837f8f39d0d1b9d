using UnityEngine;

namespace ST
{
	/// <summary>
	/// Scales the object to overshootScale during the first springPart of the time (easing out), then
	/// settles on the target during the rest (easing in and out).
	/// </summary>
	public class SpringScaleTransform : TimedTransform
	{
		private readonly Vector3 target;
		private readonly Vector3 overshoot;
		private readonly float springPart;
		private readonly bool relative;
		private Vector3 start;
		private Vector3 peak;

		/// <summary>
		/// relative: overshootScale multiplies the start scale instead of being the scale itself.
		/// </summary>
		public SpringScaleTransform(Vector3 targetScale, float time, Vector3 overshootScale, float springPart, bool relative) : base(time, null)
		{
			target = targetScale;
			overshoot = overshootScale;
			this.springPart = springPart;
			this.relative = relative;
		}

		protected override void TakeStart(GameObject obj)
		{
			start = obj.transform.localScale;
			peak = relative ? Vector3.Scale(start, overshoot) : overshoot;
		}

		protected override void Apply(GameObject obj, float progress)
		{
			if(progress < springPart)
			{
				float u = progress / springPart;
				obj.transform.localScale = Lerp(start, peak, u * (2f - u));
			}
			else
			{
				float u = progress >= 1f ? 1f : (progress - springPart) / (1f - springPart);
				obj.transform.localScale = Lerp(peak, target, u * u * (3f - 2f * u));
			}
		}
	}
}
