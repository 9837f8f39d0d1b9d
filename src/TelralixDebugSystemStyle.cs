/*
 * Holds the sizes and GUIStyle instances that every debugger's drawing helpers share. The button,
 * text field, label and toggle styles are copied from GUI.skin at construction, so an instance
 * depends on GUI.skin being available when it is created.
 */
using UnityEngine;

/// <summary>
/// Style holder filled in by TelralixDebugSystem.CreateStyles.
/// </summary>
public class TelralixDebugSystemStyle
{
	public float StandardHeight;
	public int StandardFontSize;
	public GUIStyle BackgroundStyle = new GUIStyle();
	public GUIStyle HeaderTextStyle = new GUIStyle();
	/// <summary>
	/// CreateStyles leaves this style at its defaults.
	/// </summary>
	public GUIStyle PopupTitleStyle = new GUIStyle();
	public GUIStyle PopupButtonStyle = new GUIStyle(GUI.skin.button);
	public GUIStyle PopupChoosenButtonStyle = new GUIStyle(GUI.skin.button);
	public GUIStyle FoldoutClosedStyle = new GUIStyle();
	public GUIStyle FoldoutOpenStyle = new GUIStyle();
	public GUIStyle TextAreaStyle = new GUIStyle();
	public GUIStyle ButtonStyle = new GUIStyle(GUI.skin.button);
	public GUIStyle TextFieldStyle = new GUIStyle(GUI.skin.textField);
	public GUIStyle LabelStyle = new GUIStyle(GUI.skin.label);
	public GUIStyle ToggleStyle = new GUIStyle(GUI.skin.toggle);
}
