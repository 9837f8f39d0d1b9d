/*
 * Base class for panels hosted by TelralixDebugSystem. Its virtual hooks have no-op or default
 * results for subclasses to override. Its IMGUI helpers draw with DebugSystem.Style, so they work
 * only after the system has set DebugSystem during its Awake. GetName also serves as the button
 * label and the key for filtering duplicates.
 */
using UnityEngine;

public class TelralixDebugger : MonoBehaviour
{
	public TelralixDebugSystem DebugSystem
	{
		get;
		set;
	}

	/// <summary>
	/// Example: a class named FpsDebugger yields "Fps", and a class named exactly Debugger yields
	/// an empty string.
	/// </summary>
	public virtual string GetName()
	{
		var sName = GetType().Name;

		if(sName.EndsWith("Debugger"))
		{
			sName = sName.Substring(0, sName.Length - "Debugger".Length);
		}

		return sName;
	}

	public virtual void Initialize()
	{
	}

	public virtual void OnDebugSystemOpen()
	{
	}

	public virtual void OnDebugSystemClosed()
	{
	}

	public virtual bool HasOptions()
	{
		return false;
	}

	public virtual void ShowOptions()
	{
	}

	public virtual bool HasDebuggerButton()
	{
		return true;
	}

	public virtual bool ShouldLeaveTelralixSystemOnOpenDebugger()
	{
		return false;
	}

	public virtual void ShowDebugger(Rect rect)
	{

	}

	public virtual string GetAdditionalData()
	{
		return string.Empty;
	}

	/// <summary>
	/// Returns the flipped state on click and the unchanged state otherwise. The label is prefixed
	/// with "+" when closed and a space when open.
	/// </summary>
	public bool Foldout(bool foldout, string label)
	{
		var onText = foldout ? " " + label : "+" + label;

		var click = GUILayout.Button(onText, foldout ? DebugSystem.Style.FoldoutOpenStyle : DebugSystem.Style.FoldoutClosedStyle);

		if(click)
		{
			return !foldout;
		}

		return foldout;
	}

	/// <summary>
	/// Draws one button per enum value and highlights the current one. It returns the clicked
	/// value, or v when none is clicked.
	/// </summary>
	public T ShowEnumCombo<T>(string name, T v)
	{
		var ret = v;
		var values = ReflectionHelper.GetAllEnumValues<T>();
		GUILayout.BeginVertical();
		GUILayout.Label(name, DebugSystem.Style.PopupTitleStyle);
		GUILayout.BeginHorizontal();
		for(var i = 0; i < values.Count; ++i)
		{
			if(GUILayout.Button(values[i].ToString(), v.Equals(values[i]) ? DebugSystem.Style.PopupChoosenButtonStyle : DebugSystem.Style.PopupButtonStyle))
			{
				ret = values[i];
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		return ret;
	}

	public void Header(string text)
	{
		GUILayout.Label(text, DebugSystem.Style.HeaderTextStyle);
	}

	public bool Toggle(bool value, string label)
	{
		return GUILayout.Toggle(value, label, DebugSystem.Style.ToggleStyle);
	}

	public bool Button(string text)
	{
		return GUILayout.Button(text, DebugSystem.Style.ButtonStyle);
	}

	public void Label(string text)
	{
		GUILayout.Label(text, DebugSystem.Style.LabelStyle);
	}

	public string TextField(string text)
	{
		return GUILayout.TextField(text, DebugSystem.Style.TextFieldStyle);
	}

	public string TextField(string text, float width)
	{
		return GUILayout.TextField(text, DebugSystem.Style.TextFieldStyle, GUILayout.Width(width));
	}

	/// <summary>
	/// The label is drawn as its own line above the field.
	/// </summary>
	public string TextField(string label, string text)
	{
		Label(label);
		return GUILayout.TextField(text, DebugSystem.Style.TextFieldStyle);
	}
}
