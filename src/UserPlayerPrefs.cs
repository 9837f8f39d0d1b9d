using System;
using UnityEngine;

/// <summary>
/// The player's saved values, over PlayerPrefs: booleans as ints and dates in StringEncoder's format.
/// </summary>
public static class UserPlayerPrefs
{
	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static bool GetBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static DateTime GetDateTime(string key)
	{
		return StringEncoder.DecodeDateTime(PlayerPrefs.GetString(key));
	}

	public static void SetDateTime(string key, DateTime value)
	{
		PlayerPrefs.SetString(key, StringEncoder.EncodeDateTime(value));
	}

	/// <summary>
	/// The saved text, or "" when the key has none.
	/// </summary>
	public static string GetLongString(string key)
	{
		return PlayerPrefs.GetString(key, string.Empty);
	}

	public static void SetLongString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
