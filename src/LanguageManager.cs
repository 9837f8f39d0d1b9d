using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton that serves the game's texts by index. On first use it asks the Initializer for the
/// language and reads the "strings" sheet from Resources/&lt;language directory&gt;/, one text a line as
/// "index&lt;tab&gt;text".
/// </summary>
public class LanguageManager : MonoBehaviour
{
	private static LanguageManager instance;

	public LanguageInitializer Initializer;

	private string[] texts;
	private Language currentLanguage;

	public static LanguageManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(LanguageManager)) as LanguageManager;
			}
			return instance;
		}
	}

	public string[] Text
	{
		get
		{
			if(texts == null)
			{
				Load();
			}
			return texts;
		}
	}

	public Language CurrentLanguage
	{
		get
		{
			if(texts == null)
			{
				Load();
			}
			return currentLanguage;
		}
	}

	private void Load()
	{
		currentLanguage = Initializer.GetInitialLanguage();
		string directory = GetAttribute<LanguageDirectoryAttribute>(currentLanguage).Directory;
		string sheet = GetAttribute<SheetFileAttribute>(Sheet.AllTexts).FileName;
		var list = new List<string>();
		foreach(string line in ((TextAsset)Resources.Load(directory + "/" + sheet)).text.Split('\n'))
		{
			int tab = line.IndexOf('\t');
			if(tab > 0)
			{
				int index = int.Parse(line.Substring(0, tab));
				while(list.Count <= index)
				{
					list.Add(null);
				}
				list[index] = line.Substring(tab + 1).TrimEnd('\r');
			}
		}
		texts = list.ToArray();
	}

	private static T GetAttribute<T>(Enum value) where T : Attribute
	{
		return (T)Attribute.GetCustomAttribute(value.GetType().GetField(value.ToString()), typeof(T));
	}
}
