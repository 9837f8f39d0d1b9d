using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The board model: cells indexed [row, column]; a ship is a run of ship cells joined side by side.
/// </summary>
public class Grid
{
	public GridCell[,] Cells;
	public List<List<GridCell>> Ships;

	/// <summary>
	/// New unpressed cells from the data (true is a ship cell), then the ships are found.
	/// </summary>
	public void SetData(bool[,] data)
	{
		Cells = new GridCell[data.GetLength(0), data.GetLength(1)];
		for(int r = 0; r < data.GetLength(0); r++)
		{
			for(int c = 0; c < data.GetLength(1); c++)
			{
				Cells[r, c] = new GridCell();
				Cells[r, c].IsShip = data[r, c];
			}
		}
		Update();
	}

	/// <summary>
	/// Recomputes the ships from the cells.
	/// </summary>
	public void Update()
	{
		Ships = new List<List<GridCell>>();
		foreach(GridCell cell in Cells)
		{
			cell.Ship = null;
		}
		int rows = Cells.GetLength(0);
		int columns = Cells.GetLength(1);
		for(int i = 0; i < rows * columns; i++)
		{
			if(!Cells[i / columns, i % columns].IsShip || Cells[i / columns, i % columns].Ship != null)
			{
				continue;
			}
			List<GridCell> ship = new List<GridCell>();
			Stack<int> open = new Stack<int>();
			open.Push(i);
			while(open.Count > 0)
			{
				int n = open.Pop();
				int r = n / columns;
				int c = n % columns;
				if(r < 0 || r >= rows || c < 0 || c >= columns || !Cells[r, c].IsShip || Cells[r, c].Ship != null)
				{
					continue;
				}
				Cells[r, c].Ship = ship;
				ship.Add(Cells[r, c]);
				open.Push(n - columns);
				open.Push(n + columns);
				if(c > 0)
				{
					open.Push(n - 1);
				}
				if(c < columns - 1)
				{
					open.Push(n + 1);
				}
			}
			Ships.Add(ship);
		}
	}

	/// <summary>
	/// True once every ship cell is pressed.
	/// </summary>
	public bool IsSolved()
	{
		foreach(GridCell cell in Cells)
		{
			if(cell.IsShip && !cell.IsPressed)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A square board of 5 to 9 cells a side with ships of 1 to 4 cells that touch no other ship.
	/// </summary>
	public static Grid CreateRandomGrid()
	{
		int size = Random.Range(5, 10);
		bool[,] data = new bool[size, size];
		for(int i = 0; i < size * 2; i++)
		{
			int length = Random.Range(1, 5);
			bool horizontal = Random.Range(0, 2) == 0;
			int row = Random.Range(0, horizontal ? size : size - length + 1);
			int column = Random.Range(0, horizontal ? size - length + 1 : size);
			int rowEnd = horizontal ? row : row + length - 1;
			int columnEnd = horizontal ? column + length - 1 : column;
			bool free = true;
			for(int r = System.Math.Max(0, row - 1); r <= System.Math.Min(size - 1, rowEnd + 1); r++)
			{
				for(int c = System.Math.Max(0, column - 1); c <= System.Math.Min(size - 1, columnEnd + 1); c++)
				{
					free &= !data[r, c];
				}
			}
			for(int r = row; free && r <= rowEnd; r++)
			{
				for(int c = column; c <= columnEnd; c++)
				{
					data[r, c] = true;
				}
			}
		}
		Grid grid = new Grid();
		grid.SetData(data);
		return grid;
	}

	/// <summary>
	/// One line a row: '#' ship, '.' water, 'X' a pressed ship cell, 'o' pressed water.
	/// </summary>
	public override string ToString()
	{
		StringBuilder text = new StringBuilder();
		for(int r = 0; r < Cells.GetLength(0); r++)
		{
			for(int c = 0; c < Cells.GetLength(1); c++)
			{
				text.Append(Cells[r, c].IsShip ? (Cells[r, c].IsPressed ? 'X' : '#') : (Cells[r, c].IsPressed ? 'o' : '.'));
			}
			text.Append('\n');
		}
		return text.ToString();
	}
}
