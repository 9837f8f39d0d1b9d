using System.Collections.Generic;
using ST;
using UnityEngine;

/// <summary>
/// The board view under GameMenu: a square sprite for each cell and, as texts, the number of ship cells
/// of each row (left of it) and column (above it), all child objects it makes itself. The board lies on
/// the object's own x/y plane, BoardSize across; cell (x, y) is column x of row y, row 0 at the top.
/// </summary>
public class GameGrid : MonoBehaviour
{
	/// <summary>
	/// What a press did: water loses the game, a ship cell is a hit, or a sink when it is the ship's last;
	/// all false for a cell pressed before.
	/// </summary>
	public class PressResult
	{
		public bool GameLoose;
		public bool Hit;
		public bool Sink;
	}

	public float BoardSize = 4f;
	public Color CellColor = new Color(0.2f, 0.45f, 0.8f, 1f);
	public Color WaterColor = new Color(0.1f, 0.15f, 0.3f, 1f);
	public Color HitColor = new Color(1f, 0.6f, 0.1f, 1f);
	public Color SunkColor = new Color(0.85f, 0.1f, 0.1f, 1f);

	private Grid grid;
	private float cellSize;
	private SpriteRenderer[,] cells;
	private readonly List<GameObject> texts = new List<GameObject>();
	private bool textVisible = true;

	/// <summary>
	/// Makes the cells and count texts of the grid in place of the old ones; null leaves the board empty.
	/// </summary>
	public void SetData(Grid grid)
	{
		if(cells != null)
		{
			foreach(SpriteRenderer cell in cells)
			{
				Destroy(cell.gameObject);
			}
		}
		foreach(GameObject text in texts)
		{
			Destroy(text);
		}
		texts.Clear();
		cells = null;
		this.grid = grid;
		if(grid == null)
		{
			return;
		}
		int rows = grid.Cells.GetLength(0);
		int columns = grid.Cells.GetLength(1);
		cellSize = BoardSize / Mathf.Max(rows, columns);
		cells = new SpriteRenderer[rows, columns];
		int[] columnCounts = new int[columns];
		for(int y = 0; y < rows; y++)
		{
			int rowCount = 0;
			for(int x = 0; x < columns; x++)
			{
				cells[y, x] = new GameObject("Cell_" + x + "_" + y).AddComponent<SpriteRenderer>();
				cells[y, x].size = Vector2.one * cellSize * 0.9f;
				Place(cells[y, x].gameObject, x, y);
				if(grid.Cells[y, x].IsShip)
				{
					rowCount++;
					columnCounts[x]++;
				}
			}
			AddText("RowCount_" + y, rowCount, -1, y);
		}
		for(int x = 0; x < columns; x++)
		{
			AddText("ColumnCount_" + x, columnCounts[x], x, -1);
		}
		ShowCells();
	}

	/// <summary>
	/// The cell under the screen point, cast through the camera onto the board's plane; -1, -1 off the board.
	/// </summary>
	public void GetCellFromPress(Camera camera, Vector2 screenPosition, out int x, out int y)
	{
		x = -1;
		y = -1;
		if(grid == null)
		{
			return;
		}
		Vector3 near = camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 1f));
		Vector3 direction = camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 2f)) - near;
		float distance = Vector3.Dot(transform.position - near, transform.forward) / Vector3.Dot(direction, transform.forward);
		Vector3 local = transform.InverseTransformPoint(near + direction * distance);
		int column = Mathf.FloorToInt(local.x / cellSize + cells.GetLength(1) * 0.5f);
		int row = Mathf.FloorToInt(cells.GetLength(0) * 0.5f - local.y / cellSize);
		if(column >= 0 && row >= 0 && column < cells.GetLength(1) && row < cells.GetLength(0))
		{
			x = column;
			y = row;
		}
	}

	/// <summary>
	/// Presses cell (x, y) and shows it; immediate leaves out the cell's pop.
	/// </summary>
	public PressResult OnCellPressed(int x, int y, bool immediate = false)
	{
		PressResult result = new PressResult();
		GridCell cell = grid.Cells[y, x];
		if(cell.IsPressed)
		{
			return result;
		}
		cell.IsPressed = true;
		result.GameLoose = !cell.IsShip;
		result.Sink = cell.IsShip && cell.Ship.TrueForAll(IsPressed);
		result.Hit = cell.IsShip && !result.Sink;
		ShowCells();
		if(!immediate)
		{
			Pop(cells[y, x].gameObject);
		}
		return result;
	}

	/// <summary>
	/// The cells grow in one after another from the top left.
	/// </summary>
	public void AnimateShow()
	{
		for(int y = 0; y < cells.GetLength(0); y++)
		{
			for(int x = 0; x < cells.GetLength(1); x++)
			{
				cells[y, x].transform.localScale = Vector3.zero;
				TransformManager.Instance.AddTransform(cells[y, x].gameObject, new Wait(0.03f * (x + y)), new LinearScaleTransformParam(Vector3.one, 0.2f, null));
			}
		}
	}

	/// <summary>
	/// Every cell pops at once.
	/// </summary>
	public void AnimateSolve()
	{
		foreach(SpriteRenderer cell in cells)
		{
			Pop(cell.gameObject);
		}
	}

	public void SetTextVisible(bool visible)
	{
		textVisible = visible;
		foreach(GameObject text in texts)
		{
			text.SetActive(visible);
		}
	}

	private void AddText(string name, int count, int x, int y)
	{
		tk2dTextMesh text = new GameObject(name).AddComponent<tk2dTextMesh>();
		text.text = count.ToString();
		text.scale = Vector3.one * cellSize * 0.6f;
		text.Commit();
		Place(text.gameObject, x, y);
		text.gameObject.SetActive(textVisible);
		texts.Add(text.gameObject);
	}

	private void Place(GameObject part, int x, int y)
	{
		part.transform.SetParent(transform, false);
		part.transform.localPosition = new Vector3((x - (cells.GetLength(1) - 1) * 0.5f) * cellSize, ((cells.GetLength(0) - 1) * 0.5f - y) * cellSize, 0f);
	}

	/// <summary>
	/// Unpressed cells look alike; a pressed one shows water, a hit, or a sunk ship.
	/// </summary>
	private void ShowCells()
	{
		for(int y = 0; y < cells.GetLength(0); y++)
		{
			for(int x = 0; x < cells.GetLength(1); x++)
			{
				GridCell cell = grid.Cells[y, x];
				cells[y, x].color = !cell.IsPressed ? CellColor : !cell.IsShip ? WaterColor : cell.Ship.TrueForAll(IsPressed) ? SunkColor : HitColor;
			}
		}
	}

	private static void Pop(GameObject cell)
	{
		TransformManager.Instance.AddTransform(cell, new LinearScaleTransformParam(Vector3.one * 1.3f, 0.15f, null), new LinearScaleTransformParam(Vector3.one, 0.15f, null));
	}

	private static bool IsPressed(GridCell cell)
	{
		return cell.IsPressed;
	}
}
