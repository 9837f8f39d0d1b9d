using UnityEngine;

namespace ST
{
	/// <summary>
	/// Moves the object from where it is to the target (local or world position).
	/// </summary>
	public class LinearPositionTransformParam : TimedTransform
	{
		private readonly Vector3 target;
		private readonly bool local;
		private Vector3 start;

		public LinearPositionTransformParam(Vector3 target, float time, bool local, UnitFunction ease) : base(time, ease)
		{
			this.target = target;
			this.local = local;
		}

		protected override void TakeStart(GameObject obj)
		{
			start = local ? obj.transform.localPosition : obj.transform.position;
		}

		protected override void Apply(GameObject obj, float progress)
		{
			if(local)
			{
				obj.transform.localPosition = Lerp(start, target, progress);
			}
			else
			{
				obj.transform.position = Lerp(start, target, progress);
			}
		}
	}
}
