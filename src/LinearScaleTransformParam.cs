using UnityEngine;

namespace ST
{
	/// <summary>
	/// Scales the object (localScale) from its scale to the target.
	/// </summary>
	public class LinearScaleTransformParam : TimedTransform
	{
		private readonly Vector3 target;
		private Vector3 start;

		public LinearScaleTransformParam(Vector3 targetScale, float time, UnitFunction ease) : base(time, ease)
		{
			target = targetScale;
		}

		protected override void TakeStart(GameObject obj)
		{
			start = obj.transform.localScale;
		}

		protected override void Apply(GameObject obj, float progress)
		{
			obj.transform.localScale = Lerp(start, target, progress);
		}
	}
}
