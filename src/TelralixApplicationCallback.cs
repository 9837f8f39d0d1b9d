using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class simplifies some useful callbacks, all in a unique debug-intended singleton. In a sense is a linear Appmanager.
/// 
/// - Allows to set callbacks based on Unity-provided callbacks
/// - Keeps record of memory warnings.
/// </summary>
public class TelralixApplicationCallback : MonoBehaviour
{
	/// <summary>
	/// Singleton instance.
	/// </summary>
	private static TelralixApplicationCallback instance = null;
	
	/// <summary>
	/// Static property to get the singleton instance.
	/// </summary>
	public static TelralixApplicationCallback Instance
	{
		// Lazily finds an existing scene instance; this getter never creates one.
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(TelralixApplicationCallback)) as TelralixApplicationCallback;
				// If no instance is in the scene, instance stays null and this is called with
				// null.
				DontDestroyOnLoad(instance);
			}
			return instance;
		} 
	}
	
	/// <summary>
	/// GUI Style used for background on Memory warning
	/// </summary>
	private GUIStyle memoryWarningBackgroundStyle;
	
	/// <summary>
	/// Keeps record of how many times we got memory warnings. The counter is never reset.
	/// </summary>
	private int memoryWarningCount;
	
	/// <summary>
	/// List of Unity log callbacks.
	/// </summary>
	private List<Application.LogCallback> onUnityLog = new List<Application.LogCallback>();
	
	/// <summary>
	/// List of Memory warning callbacks.
	/// </summary>
	private List<ActionDelegate> onMemoryWarning = new List<ActionDelegate>();
	
	/// <summary>
	/// List of Application pause callbacks.
	/// </summary>
	private List<ActionDelegate<bool>> onApplicationPause = new List<ActionDelegate<bool>>();
	
	/// <summary>
	/// List of update callbacks.
	/// </summary>
	private List<ActionDelegate> onUpdate = new List<ActionDelegate>();
	
	/// <summary>
	/// Remaining time to show the Memory warning info.
	/// </summary>
	private float timeToEndMemoryWarningInfo = -1f;
	
	/// <summary>
	/// If we want to show in debug the number of memory warning (when we receive such warning).
	/// </summary>
	public bool ShowMemoryWarningInfo = true;
	
	/// <summary>
	/// Time in seconds to show the Memory warning information.
	/// </summary>
	public float TimeToShowMemoryWarningInfo = 12;
	
	/// <summary>
	/// Unity Awake method.
	/// </summary>
	public void Awake()
	{
		//  Checking singleton instanciation
		if(TelralixApplicationCallback.instance != null && TelralixApplicationCallback.instance != this)
		{
	    	// Removes only this component, not its GameObject, when a different instance is
	    	// already set.
	    	DestroyImmediate(this);
			return;
		}
		
		// Awake never assigns instance itself; it is set only by the Instance getter.
		CreateMemoryWarningBackgroundStyle();
		
		// Registering delegates
		Application.RegisterLogCallback(OnLog);
	}
	
	/// <summary>
	/// Unity Update method.
	/// </summary>
	public void Update()
	{
		// Counts down while a warning is displayed; it stays at or below zero otherwise.
		if(timeToEndMemoryWarningInfo > 0f)
		{
			timeToEndMemoryWarningInfo -= Time.deltaTime;
		}
		
		// Runs a copy, so a callback that removes itself does not make the next one skip this frame.
		foreach(ActionDelegate update in onUpdate.ToArray()) update();
	}
	
	/// <summary>
	/// Unity method OnGUI.
	/// </summary>
	public void OnGUI()
	{

	}
	
	/// <summary>
	/// Received memory warning. This is called via Objective-C call from the callback.
	/// </summary>
	public void ReceivedMemoryWarning()
	{
		// Restarts the display timer on each warning.
		timeToEndMemoryWarningInfo = TimeToShowMemoryWarningInfo;
		memoryWarningCount++;
		
		for(int i = 0; i < onMemoryWarning.Count; ++i) onMemoryWarning[i]();
	}
	
	/// <summary>
	/// Unity method OnApplicationPause.
	/// </summary>
	/// <param name="isPaused">If set to <c>true</c> is paused.</param>
	public void OnApplicationPause(bool isPaused)
	{
		// Null entries are skipped here, though update and memory callbacks are called without a
		// check.
		for(int i = 0; i < onApplicationPause.Count; ++i)
			if(onApplicationPause[i] != null) onApplicationPause[i](isPaused);
	}
	
	/// <summary>
	/// Adds an Unity log callback.
	/// </summary>
	/// <param name="onLog">On log.</param>
	public void AddOnUnityLogCallback(Application.LogCallback onLog)
	{
		// Contains compares delegates by value, so the same method on the same target is added
		// once.
		if(!onUnityLog.Contains(onLog))
		{
			onUnityLog.Add(onLog);
		}
	}
	
	/// <summary>
	/// Removes an Unity log callback.
	/// </summary>
	/// <param name="onLog">On log.</param>
	public void RemoveOnUnityLogCallback(Application.LogCallback onLog)
	{
		onUnityLog.Remove(onLog);
	}
	
	/// <summary>
	/// Adds an memory warning callback.
	/// </summary>
	public void AddOnMemoryWarningCallback(ActionDelegate onMemoryWarning)
	{
		if(!this.onMemoryWarning.Contains(onMemoryWarning))
		{
			this.onMemoryWarning.Add(onMemoryWarning);
		}
	}
	
	/// <summary>
	/// Removes an memory warning callback.
	/// </summary>
	public void RemoveOnMemoryWarningCallback(ActionDelegate onMemoryWarning)
	{
		this.onMemoryWarning.Remove(onMemoryWarning);
	}
	
	/// <summary>
	/// Adds an Application pause callback.
	/// </summary>
	public void AddOnApplicationPause(ActionDelegate<bool> onApplicationPause)
	{
		if(!this.onApplicationPause.Contains(onApplicationPause))
		{
			this.onApplicationPause.Add(onApplicationPause);
		}
	}
	
	/// <summary>
	/// Removes an Application pause callback.
	/// </summary>
	public void RemoveOnApplicationPause(ActionDelegate<bool> onApplicationPause)
	{
		this.onApplicationPause.Remove(onApplicationPause);
	}

	/// <summary>
	/// Adds an update callback.
	/// </summary>
	public void AddOnUpdate(ActionDelegate onUpdate)
	{
		if(!this.onUpdate.Contains(onUpdate))
		{
			this.onUpdate.Add(onUpdate);
		}
	}
	
	/// <summary>
	/// Removes an update callback.
	/// </summary>
	public void RemoveOnUpdate(ActionDelegate onUpdate)
	{
		this.onUpdate.Remove(onUpdate);
	}
	
	/// <summary>
	/// Raises the log event.
	/// </summary>
	/// <param name="logString">Log string.</param>
	/// <param name="stackTrace">Stack trace.</param>
	/// <param name="type">Type.</param>
	private void OnLog(string logString, string stackTrace, LogType type)
	{
		// Relays each Unity log message to every registered callback in the order they were added.
		for(int i = 0; i < onUnityLog.Count; ++i)
			if(onUnityLog[i] != null) onUnityLog[i](logString, stackTrace, type);
	}
	
	/// <summary>
	/// Creates the memory warning background style.
	/// </summary>
	private void CreateMemoryWarningBackgroundStyle()
	{
		memoryWarningBackgroundStyle = new GUIStyle();
		// A 600x1 solid grey texture used as the style background.
		memoryWarningBackgroundStyle.normal.background = MakeTex(600, 1, new Color(0.5f, 0.5f, 0.5f, 1.0f));
	}
	
	/// <summary>
	/// Makes the tex.
	/// </summary>
	/// <returns>The tex.</returns>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="col">Col.</param>
	private Texture2D MakeTex(int width, int height, Color col)
	{
		Color[] pix = new Color[width * height];
		for(int i = 0; i < pix.Length; ++i)
		{
			pix[i] = col;
		}
		
		// Default format with mipmaps; Apply uploads the pixels set above.
		Texture2D result = new Texture2D(width, height);
		result.SetPixels(pix);
		result.Apply();
		
		return result;
	}
}
