// Stand-in for UnityEngine.AudioClip: a named placeholder sound; nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>
		/// Stand-in only: a blank clip of that name.
		/// </summary>
		public static AudioClip CreatePlaceholder(string name)
		{
			var clip = new AudioClip();
			clip.name = name;
			return clip;
		}
	}
}
