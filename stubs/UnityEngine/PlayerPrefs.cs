// Stand-in for UnityEngine.PlayerPrefs: values kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Loaded from the file on first use; Save writes it back (Application.Quit saves too).
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				if(values == null)
				{
					values = Load();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		/// <summary>
		/// One line a value: type letter, escaped key, escaped value.
		/// </summary>
		public static void Save()
		{
			var text = new StringBuilder();
			foreach(KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : pair.Value.ToString();
				text.Append(type).Append(' ').Append(Escape(pair.Key)).Append(' ').Append(Escape(value)).Append('\n');
			}
			// Unity keeps prefs in a platform store, such as the Windows registry or a macOS
			// plist. Here they go to one text file, which is rewritten whole on each Save.
			File.WriteAllText(FilePath, text.ToString());
		}

		/// <summary>
		/// Forgets the values in memory, so the next use reads the file as a new process would.
		/// </summary>
		internal static void Reload()
		{
			values = null;
		}

		private static string Escape(string text)
		{
			return text.Replace("%", "%25").Replace(" ", "%20").Replace("\n", "%0A").Replace("\r", "%0D");
		}

		private static string Unescape(string text)
		{
			return text.Replace("%0D", "\r").Replace("%0A", "\n").Replace("%20", " ").Replace("%25", "%");
		}

		private static Dictionary<string, object> Load()
		{
			var result = new Dictionary<string, object>();
			if(!File.Exists(FilePath))
			{
				return result;
			}
			foreach(string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split(' ');
				if(parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[1]);
				string value = Unescape(parts[2]);
				if(parts[0] == "i")
				{
					result[key] = int.Parse(value, CultureInfo.InvariantCulture);
				}
				else if(parts[0] == "f")
				{
					result[key] = float.Parse(value, CultureInfo.InvariantCulture);
				}
				else
				{
					result[key] = value;
				}
			}
			return result;
		}
	}
}
