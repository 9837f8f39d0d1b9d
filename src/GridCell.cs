using System.Collections.Generic;

/// <summary>
/// One cell of the board: water or part of a ship, and whether it was pressed.
/// </summary>
public class GridCell
{
	public bool IsShip;
	public bool IsPressed;
	/// <summary>
	/// The cells of the ship this cell belongs to (set by Grid.Update), null for water.
	/// </summary>
	public List<GridCell> Ship;
}
