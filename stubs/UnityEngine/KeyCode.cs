// Stand-in for UnityEngine.KeyCode: the keys this project reads. Escape is the Android Back button.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Q = 113
	}
}
