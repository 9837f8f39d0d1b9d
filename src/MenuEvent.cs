using UnityEngine;

/// <summary>
/// One input event routed to a menu: a press, move or release of a finger (Id) at a world position, Back,
/// or a special event an element raised (SpecialValue). DX and DY are the screen move in pixels since the last event.
/// </summary>
public class MenuEvent
{
	public MenuEventType Type;
	public int SpecialValue;
	public Vector3 WorldPosition;
	public int Id;
	public float DX;
	public float DY;
}
