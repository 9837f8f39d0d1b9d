using UnityEngine;

/// <summary>
/// One touch or mouse press as InputManager hands it on: the finger's id and its screen position in pixels.
/// </summary>
public class Press
{
	public int id;
	public Vector2 position;
}
