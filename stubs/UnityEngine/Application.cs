// Stand-in for UnityEngine.Application: the data folder on this machine, the system language, quitting and the log callbacks.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>
		/// The environment variable that points persistentDataPath elsewhere (tests use it).
		/// </summary>
		public const string DataPathVariable = "BFSOLO_PERSISTENT_DATA_PATH";

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		private static LogCallback logCallback;

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable(DataPathVariable);
				if(string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BfSolo");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		/// <summary>
		/// Stand-in only: set once the game has asked to quit; the host then stops running frames.
		/// </summary>
		public static bool QuitRequested { get; internal set; }

		public static void Quit()
		{
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		public static void RegisterLogCallback(LogCallback handler)
		{
			logCallback = handler;
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			if(logCallback != null)
			{
				logCallback(condition, stackTrace, type);
			}
		}
	}
}
