// Stand-in for UnityEngine.MonoBehaviour: script components with messages and coroutines.
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Messages (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy,
	/// OnApplicationPause) are found by name and sent by Host.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs the routine up to its first yield now, and on from there each frame.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine);
		}

	}
}
