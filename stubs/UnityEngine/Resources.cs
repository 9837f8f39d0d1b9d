// Stand-in for UnityEngine.Resources: loads what src/Resources holds, as copied beside the game's assembly.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// A path names a file under Resources without its extension, as in Unity; text files load as TextAsset.
	/// </summary>
	public static class Resources
	{
		private static string Folder
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			string directory = Path.GetDirectoryName(Path.Combine(Folder, path));
			if(!Directory.Exists(directory))
			{
				return null;
			}
			foreach(string file in Directory.GetFiles(directory, Path.GetFileName(path) + ".*"))
			{
				var asset = new TextAsset();
				asset.name = Path.GetFileNameWithoutExtension(file);
				asset.text = File.ReadAllText(file);
				return asset;
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}
	}
}
