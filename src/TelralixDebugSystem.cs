/*
 * Hosts debugger components and draws their IMGUI menus. Awake gathers the debuggers, gives each a
 * back-reference and calls Initialize, builds button labels, then deactivates the object. The
 * caller drives drawing: ShowTopMenu turns button clicks into an OpenAction and sets
 * currentDebugger, and ShowMenu then draws that debugger, or every debugger's options while it is
 * null. Open and close events are forwarded to each debugger. SendData builds a file name from a
 * template and passes the text to a sender component on the same object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TelralixDebugSystem : MonoBehaviour
{
	/// <summary>
	/// Filled in GenerateButtons from Debuggers as it stands after Awake, and indexed by
	/// ShowTopMenu.
	/// </summary>
	private Dictionary<TelralixDebugger, GUIContent> buttons;
	/// <summary>
	/// Null means the options page is shown.
	/// </summary>
	private TelralixDebugger currentDebugger;
	private GUIContent optionsGuiContent;
	private Vector2 optionsScroll;
	private TelralixDebugSystemStyle style;
	private TelralixDebugSender sender;
	private TelralixDebugSystemProjectOptions projectOptions;

	/// <summary>
	/// Built lazily on first read, sized from Screen.height at that moment; later resolution
	/// changes do not resize it.
	/// </summary>
	public TelralixDebugSystemStyle Style
	{
		get
		{
			if(style == null)
			{
				CreateStyles();
			}

			return style;
		}
	}

	public TelralixDebugger[] Debuggers;
	public TelralixDebugger InitialDebugger;
	/// <summary>
	/// Shared by ShowMenu and ShowOptions. The value -1 means not yet measured, so no scrollbar
	/// appears before the first measurement.
	/// </summary>
	private float scrollSize = -1f;
	private Vector2 scrollPosition = Vector2.zero;

	private void Awake()
	{
		// Setup runs here, before the object hides itself until the console is opened.
		sender = GetComponent<TelralixDebugSender>();
		projectOptions = GetComponent<TelralixDebugSystemProjectOptions>();
		RetrieveAttachedDebuggers();
		// DebugSystem is assigned before Initialize, so overrides can already use the helpers that
		// read Style.
		InitializeDebuggers();
		GenerateButtons();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Buttons are drawn at twice the given size. The first clicked button returns at once, so
	/// later buttons are not drawn that frame.
	/// </summary>
	public OpenAction ShowTopMenu(GUIStyle style, Vector2 size)
	{
		if(GUILayout.Button(optionsGuiContent, style, GUILayout.Width(size.x * 2f), GUILayout.Height(size.y * 2f)))
		{
			currentDebugger = null;
			scrollPosition = Vector2.zero;
			return OpenAction.Open;
		}

		for(var i = 0; i < Debuggers.Length; ++i)
		{
			if(!Debuggers[i].HasDebuggerButton())
			{
				continue;
			}

			if(GUILayout.Button(buttons[Debuggers[i]], style, GUILayout.Width(size.x * 2f), GUILayout.Height(size.y * 2f)))
			{
				// Such a debugger returns Close with no current debugger, so the system closes
				// instead of showing a panel.
				if(Debuggers[i].ShouldLeaveTelralixSystemOnOpenDebugger())
				{
					currentDebugger = null;
					scrollPosition = Vector2.zero;
					return OpenAction.Close;
				}

				currentDebugger = Debuggers[i];
				scrollPosition = Vector2.zero;
				return OpenAction.Open;
			}
		}

		return OpenAction.None;
	}

	public void ShowMenu(Rect rect)
	{
		GUILayout.BeginArea(rect, Style.BackgroundStyle);

		if(currentDebugger != null)
		{
			GUILayout.BeginHorizontal();
			// The return value is discarded, so scrollPosition changes only through the scrollbar
			// below.
			GUILayout.BeginScrollView(scrollPosition);

			GUILayout.BeginVertical();
			currentDebugger.ShowDebugger(rect);
			GUILayout.EndVertical();

			Rect r = GUILayoutUtility.GetLastRect();

			// Heights of 10 or less are skipped so a near-empty measurement does not replace the
			// last real one.
			if(r.height > 10f)
			{
				scrollSize = r.height;
			}

			GUILayout.EndScrollView();

			try
			{
				if(scrollSize > rect.height)
				{
					// Example: content 1500 and area 1000 give an overflow of 500, a thumb size of
					// 125 and a range of 0 to 1000.
					scrollPosition.y = GUILayout.VerticalScrollbar(scrollPosition.y, 0.25f * (scrollSize - rect.height), 0f, (scrollSize - rect.height) * 2f, GUILayout.Width(40f), GUILayout.Height(rect.height));
				}
			}
			catch(ArgumentException)
			{
				// Called algorithm. ArgumentException is possible to achieve.
			}

			GUILayout.EndHorizontal();
		}
		else
		{
			ShowOptions(rect);
		}

		GUILayout.EndArea();
	}

	public void OnDebugMenuOpen()
	{
		for(var i = 0; i < Debuggers.Length; ++i)
		{
			Debuggers[i].OnDebugSystemOpen();
		}
	}

	public void OnDebugMenuClosed()
	{
		// The next open starts on InitialDebugger, or on the options page if that is null.
		currentDebugger = InitialDebugger;
		scrollPosition = Vector2.zero;

		for(var i = 0; i < Debuggers.Length; ++i)
		{
			Debuggers[i].OnDebugSystemClosed();
		}
	}

	public const string USER = "[USER]";
	public const string TIMESTAMP = "[TIMESTAMP]";
	public const string CUSTOM_NAME = "[CUSTOM_NAME]";
	public const string DefultFileNameFormat = "[USER]_[CUSTOM_NAME]_[TIMESTAMP]";

	/// <summary>
	/// Example: with no project options and customFileName "log", the default format gives "_log_"
	/// followed by the timestamp, and an empty subDir turns the path into "/_log_…".
	/// </summary>
	public void SendData(string customFileName, string data, string subDir = "", string format = null, bool includeAdditionalData = true)
	{
		if(sender == null)
		{
			// Without a sender component the data is dropped silently.
			return;
		}

		if(format == null)
		{
			format = DefultFileNameFormat;
		}

		var userNick = string.Empty;

		if(projectOptions != null)
		{
			userNick = projectOptions.GetUserNick();
		}

		DateTime dateTime = DateTime.Now;
		// Local time with no zero padding; "m" marks the month, the minute and the millisecond
		// alike.
		var timestamp = "y" + dateTime.Year + "m" + dateTime.Month + "d" + dateTime.Day + "h" + dateTime.Hour + "m" + dateTime.Minute + "s" + dateTime.Second + "m" + dateTime.Millisecond;

		if(!subDir.EndsWith("/"))
		{
			subDir += "/";
		}

		// The custom name is substituted last, so tokens inside it stay literal. A nick that
		// contains a token is expanded by the later Replace calls.
		var fileName = format.Replace(USER, userNick).Replace(TIMESTAMP, timestamp).Replace(CUSTOM_NAME, customFileName);

		if(includeAdditionalData)
		{
			// The extra data from all debuggers comes first, then a newline, then the caller's
			// data.
			data = GetAdditionalData() + "\n" + data;
		}

		sender.SendData(subDir + fileName, data);
	}

	/// <summary>
	/// The inspector array is registered before the object's own components, so on a name clash the
	/// array entry is kept.
	/// </summary>
	private void RetrieveAttachedDebuggers()
	{
		var debuggerList = new List<TelralixDebugger>();

		RegisterDebuggers(debuggerList, Debuggers);

		var debuggersFromGameObject = GetComponents<TelralixDebugger>();

		RegisterDebuggers(debuggerList, debuggersFromGameObject);

		Debuggers = debuggerList.ToArray();
	}

	private void InitializeDebuggers()
	{
		for(var i = 0; i < Debuggers.Length; ++i)
		{
			Debuggers[i].DebugSystem = this;
			Debuggers[i].Initialize();
		}
	}

	private void GenerateButtons()
	{
		buttons = new Dictionary<TelralixDebugger, GUIContent>();

		for(var i = 0; i < Debuggers.Length; ++i)
		{
			var guiContent = new GUIContent(Debuggers[i].GetName(), null, string.Empty);
			buttons.SetValue(Debuggers[i], guiContent);
		}

		optionsGuiContent = new GUIContent("Options", null, string.Empty);
	}

	private void RegisterDebuggers(List<TelralixDebugger> debuggerList, params TelralixDebugger[] toAdd)
	{
		if(toAdd == null)
		{
			return;
		}

		for(var j = 0; j < toAdd.Length; ++j)
		{
			if(toAdd[j] == null)
			{
				continue;
			}

			// Duplicates are judged by GetName, so two distinct debuggers sharing a name keep only
			// the first. Find returns null when nothing matches, which tests false.
			var existing = debuggerList.Find((d) => toAdd[j].GetName() == d.GetName());

			if(existing)
			{
				continue;
			}

			debuggerList.Add(toAdd[j]);
		}
	}

	private void ShowOptions(Rect rect)
	{
		GUILayout.BeginHorizontal();

		optionsScroll = GUILayout.BeginScrollView(optionsScroll);

		GUILayout.BeginVertical();

		for(var i = 0; i < Debuggers.Length; ++i)
		{
			if(!Debuggers[i].HasOptions())
			{
				continue;
			}

			GUILayout.BeginVertical();

			Debuggers[i].Header(Debuggers[i].GetName());
			Debuggers[i].ShowOptions();

			GUILayout.EndVertical();
		}

		GUILayout.EndVertical();

		// Heights above 5 count as a measurement, scaled by 1.7. This shares scrollSize with
		// ShowMenu.
		Rect r = GUILayoutUtility.GetLastRect();

		if(r.height > 5f)
		{
			scrollSize = r.height * 1.7f;
		}

		GUILayout.EndScrollView();

		try
		{
			if(scrollSize > rect.height)
			{
				// Example: content 1000 gives a scrollSize of 1700; with an area of 1000 the range
				// is 0 to 700 and the thumb size 175.
				optionsScroll.y = GUILayout.VerticalScrollbar(optionsScroll.y, 0.25f * (scrollSize - rect.height), 0f, scrollSize - rect.height, GUILayout.Width(40f), GUILayout.Height(rect.height));
			}
		}
		catch(ArgumentException)
		{
			// Called algorithm. ArgumentException is possible to achieve.
		}

		GUILayout.EndHorizontal();
	}

	private string GetAdditionalData()
	{
		var data = string.Empty;

		for(var i = 0; i < Debuggers.Length; ++i)
		{
			data += Debuggers[i].GetAdditionalData();
		}

		return data;
	}

	/// <summary>
	/// Fills width times height pixels with one colour and uploads them with Apply.
	/// </summary>
	private Texture2D MakeTex(int width, int height, Color col)
	{
		var pix = new Color[width * height];

		for(var i = 0; i < pix.Length; ++i)
		{
			pix[i] = col;
		}

		var result = new Texture2D(width, height);

		result.SetPixels(pix);
		result.Apply();

		return result;
	}

	private void CreateStyles()
	{
		style = new TelralixDebugSystemStyle();

		// Example: a 1080 px screen gives h = 43.2 and fs = 15, so the header is 22 and the chosen
		// popup button 18; h never exceeds 80.
		var h = Mathf.Min(80f, 0.04f * Screen.height);
		var fs = (int) (0.35f * h);

		style.StandardHeight = h;
		style.StandardFontSize = fs;

		// A 600 by 1 grey texture is the whole menu background.
		style.BackgroundStyle.normal.background = MakeTex(600, 1, new Color(0.5f, 0.5f, 0.5f, 1f));

		style.HeaderTextStyle.fontSize = (int) (1.5f * fs);
		style.HeaderTextStyle.fontStyle = FontStyle.Bold;

		style.PopupChoosenButtonStyle.normal.textColor = Color.red;
		style.PopupChoosenButtonStyle.fixedHeight = h;
		style.PopupChoosenButtonStyle.fontSize = (int) (1.25f * fs);

		style.PopupButtonStyle.normal.textColor = Color.black;
		style.PopupButtonStyle.fixedHeight = h;
		style.PopupButtonStyle.fontSize = fs;

		style.FoldoutClosedStyle.normal.textColor = new Color(0.8f, 0.8f, 0.8f, 1f);
		style.FoldoutClosedStyle.fixedHeight = h;
		style.FoldoutClosedStyle.fontSize = fs;

		style.FoldoutOpenStyle.normal.textColor = new Color(0.8f, 0.8f, 0.8f, 1f);
		style.FoldoutOpenStyle.fixedHeight = h;
		style.FoldoutOpenStyle.fontSize = fs;

		style.TextAreaStyle.fixedWidth = 300f;

		style.TextFieldStyle.fixedHeight = h;
		style.TextFieldStyle.fontSize = fs;

		style.ButtonStyle.fixedHeight = h;
		style.ButtonStyle.fontSize = fs;

		style.LabelStyle.fixedHeight = h;
		style.LabelStyle.fontSize = fs;

		style.ToggleStyle.fixedHeight = h;
		style.ToggleStyle.fontSize = fs;
	}

	/// <summary>
	/// Returned by ShowTopMenu; None means no button was clicked this frame.
	/// </summary>
	public enum OpenAction
	{
		Open,
		Close,
		None
	}
}
