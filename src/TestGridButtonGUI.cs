using UnityEngine;

/// <summary>
/// A button of the grid test view, standing for one cell.
/// </summary>
public class TestGridButtonGUI : MonoBehaviour
{
	public GridCell ButtonCell;
}
