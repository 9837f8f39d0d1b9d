using UnityEngine;

namespace ST
{
	/// <summary>
	/// Shakes the object's local position randomly along the directions, by up to power units fading
	/// to nothing, and puts it back where it was at the end.
	/// </summary>
	public class ShakeTransform : TimedTransform
	{
		private readonly float power;
		private readonly Vector3[] directions;
		private Vector3 start;

		public ShakeTransform(float power, float time, Vector3[] directions) : base(time, null)
		{
			this.power = power;
			this.directions = directions;
		}

		protected override void TakeStart(GameObject obj)
		{
			start = obj.transform.localPosition;
		}

		protected override void Apply(GameObject obj, float progress)
		{
			Vector3 position = start;
			if(progress < 1f)
			{
				foreach(Vector3 direction in directions)
				{
					position += direction * (Random.Range(-power, power) * (1f - progress));
				}
			}
			obj.transform.localPosition = position;
		}
	}
}
