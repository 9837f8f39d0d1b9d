using UnityEngine;

/// <summary>
/// Chooses the language LanguageManager starts with; each game has its own.
/// </summary>
public abstract class LanguageInitializer : MonoBehaviour
{
	public abstract Language GetInitialLanguage();
}
