using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The typed commands: tap an object by name, press a screen point, Back, wait, show the screen.
/// Each input is followed by frames of game time at a fixed step.
/// </summary>
public static class Commands
{
	public const float FrameTime = 1f / 30f;
	public const float SettleTime = 1.5f;

	/// <summary>
	/// Carries out one line and returns what it has to say (show's listing, or an error).
	/// </summary>
	public static string Execute(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2);
		string argument = words.Length > 1 ? words[1].Trim() : "";
		switch(words[0])
		{
			case "tap":
				return Tap(argument) ? "" : "No active object named " + argument + "\n";
			case "press":
				string[] xy = argument.Split(' ');
				Press(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
				return "";
			case "back":
				Back();
				return "";
			case "wait":
				Wait(float.Parse(argument, CultureInfo.InvariantCulture));
				return "";
			case "show":
				return Show();
			default:
				return "Unknown command: " + line + "\n";
		}
	}

	/// <summary>
	/// A touch at the object's screen position.
	/// </summary>
	public static bool Tap(string name)
	{
		GameObject target = GameObject.Find(name);
		if(target == null)
		{
			return false;
		}
		Press(ScreenPoint(target));
		return true;
	}

	/// <summary>
	/// The centre of its touch box for a menu element, else its position; grid cells are seen through the
	/// game camera, everything else through the menu camera.
	/// </summary>
	public static Vector2 ScreenPoint(GameObject target)
	{
		Vector3 world = target.transform.position;
		MenuElement element = target.GetComponent<MenuElement>();
		if(element != null)
		{
			world += new Vector3(element.TouchBoxX, element.TouchBoxY, 0f);
		}
		Camera camera = target.GetComponentInParent<GameGrid>() != null ? GameMenu.Instance.GameCamera : MainMenuManager.Instance.MenuCamera;
		return camera.WorldToScreenPoint(world);
	}

	public static void Press(Vector2 screen)
	{
		Host.TouchDown(0, screen);
		Host.RunFrame(FrameTime);
		Host.TouchUp(0);
		Wait(SettleTime);
	}

	public static void Back()
	{
		Host.PressKey(KeyCode.Escape);
		Wait(SettleTime);
	}

	public static void Wait(float seconds)
	{
		Host.RunSeconds(seconds, FrameTime);
	}

	/// <summary>
	/// The top menu and every active text on the screen.
	/// </summary>
	public static string Show()
	{
		var text = new StringBuilder();
		MenuManager top = MainMenuManager.Instance.TopMenu;
		text.Append("Menu: ").Append(top != null ? top.name : "none").Append('\n');
		foreach(tk2dTextMesh mesh in UnityEngine.Object.FindObjectsOfType(typeof(tk2dTextMesh)))
		{
			if(mesh.text.Length > 0)
			{
				text.Append("  ").Append(mesh.name).Append(": ").Append(mesh.text.Replace("\r", "").Replace("\n", " / ")).Append('\n');
			}
		}
		return text.ToString();
	}
}
