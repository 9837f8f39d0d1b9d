// Stand-in for UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	/// <summary>
	/// Enabling sends OnEnable, disabling OnDisable, while the object is active.
	/// </summary>
	public class Behaviour : Component
	{
		private bool isEnabled = true;

		[System.NonSerialized]
		internal bool awoken;
		[System.NonSerialized]
		internal bool started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if(isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				if(awoken && gameObject.activeInHierarchy)
				{
					Host.Send(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}

	}
}
