// Stand-in for UnityEngine.SystemLanguage: the languages the game checks for.
namespace UnityEngine
{
	public enum SystemLanguage
	{
		English,
		French,
		German,
		Italian,
		Polish,
		Russian,
		Spanish
	}
}
