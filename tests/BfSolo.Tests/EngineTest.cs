using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene, with time at zero and PlayerPrefs in a folder of its own.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string DataPath;

	protected EngineTest()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "bfsolo-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable(Application.DataPathVariable, DataPath);
		Host.Reset();
	}

	public virtual void Dispose()
	{
		Host.Reset();
		Application.RegisterLogCallback(null);
		if(Directory.Exists(DataPath))
		{
			Directory.Delete(DataPath, true);
		}
	}

	/// <summary>
	/// What the game logs while the action runs.
	/// </summary>
	protected static string CaptureLog(Action action)
	{
		var log = new System.Text.StringBuilder();
		Application.RegisterLogCallback(delegate(string condition, string stackTrace, LogType type) { log.AppendLine(condition); });
		action();
		Application.RegisterLogCallback(null);
		return log.ToString();
	}
}
