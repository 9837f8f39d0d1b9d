/// <summary>
/// A side of a cell's padding: Left and Right (0, 1) add to the width, Up and Down (2, 3) to the height.
/// </summary>
public enum RectPadSide
{
	Left,
	Right,
	Up,
	Down
}
