using UnityEngine;

namespace ST
{
	/// <summary>
	/// A pause between the steps of a list.
	/// </summary>
	public class Wait : TimedTransform
	{
		public Wait(float seconds) : base(seconds, null)
		{
		}

		protected override void Apply(GameObject obj, float progress)
		{
		}
	}
}
