/*
 * Static helpers that set up a DynamicTable for scrolling that snaps to cells, and fill it from
 * existing GameObjects. FillWithObjects does the real filling, and the horizontal and vertical
 * variants wrap a flat array into a single row or single column before calling it. The constraint
 * generators wrap the private snapping methods, and an optional callback can change the chosen
 * index. CreateElement takes an element from the data's pool and returns a delegate that pushes
 * that same element back; CheckSize uses this pair to measure a temporary element.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;

public static class DynamicTableHelper
{
	public delegate void InitElementDelegate(DynamicTable table, GameObject gameObject, DynamicTableElementData data, int column, int row);
	public delegate void InitColumnDelegate(DynamicTable table, DynamicTable.ColumnData columnData, int columnIndex);
	public delegate void InitRowDelegate(DynamicTable table, DynamicTable.RowData rowData, int rowIndex);

	/// <summary>
	/// Receives the nearest row index (vertical) or column index (horizontal) and returns the index
	/// to snap to instead.
	/// </summary>
	public delegate int GetAvailableAnchorIndexDelegate(DynamicTable table, int elementNumber);


	/// <summary>
	/// The returned closure captures the callback, so every constraint call remaps the nearest row
	/// through it.
	/// </summary>
	public static DynamicTable.ConstraintTargetPositionDelegate GenerateConstraintPositionAnchorAtElementVertical(GetAvailableAnchorIndexDelegate getAvailableAnchorIndex)
	{
		return (table, position) => ConstraintPositionAnchorAtElementVertical(table, position, getAvailableAnchorIndex);
	}

	/// <summary>
	/// Overload with no remapping: snaps to whichever row is nearest.
	/// </summary>
	public static Vector2 ConstraintPositionAnchorAtElementVertical(DynamicTable table, Vector2 position)
	{
		return ConstraintPositionAnchorAtElementVertical(table, position, null);
	}

    public static DynamicTable.ConstraintTargetPositionDelegate GenerateConstraintPositionAnchorAtElementHorizontal(GetAvailableAnchorIndexDelegate getAvailableAnchorIndex)
	{
		return (table, position) => ConstraintPositionAnchorAtElementHorizontal(table, position, getAvailableAnchorIndex);
	}

	public static Vector2 ConstraintPositionAnchorAtElementHorizontal(DynamicTable table, Vector2 position)
	{
		return ConstraintPositionAnchorAtElementHorizontal(table, position, null);
	}

    /// <summary>
    /// Sets both vertical bounds from the last row's cell: the minimum is its negated position and
    /// the maximum its position. Each correction is cleared before MinPosition or MaxPosition is
    /// read, and only y is replaced, so x keeps its previous correction.
    /// </summary>
    public static void OnElementsManagedAnchorAtElementVertical(DynamicTable table)
	{
		var minPosition = -table.GetCellPosition(0, table.RowsCount - 1);
		var minPositionCorrect = table.MinPositionCorrect;
		table.MinPositionCorrect = Vector2.zero;
		minPositionCorrect.y = minPosition.y - table.MinPosition.y;
		table.MinPositionCorrect = minPositionCorrect;

		var maxPosition = table.GetCellPosition(0, table.RowsCount - 1);
		var maxPositionCorrect = table.MaxPositionCorrect;
		table.MaxPositionCorrect = Vector2.zero;
		maxPositionCorrect.y = maxPosition.y - table.MaxPosition.y;
		table.MaxPositionCorrect = maxPositionCorrect;
	}

	public static void OnElementsManagedAnchorAtElementHorizontal(DynamicTable table)
	{
		Vector2 minPosition = -table.GetCellPosition(table.ColumnsCount - 1, 0);
		Vector2 minPositionCorrect = table.MinPositionCorrect;
		table.MinPositionCorrect = Vector2.zero;
		minPositionCorrect.x = minPosition.x - table.MinPosition.x;
		table.MinPositionCorrect = minPositionCorrect;

		Vector2 maxPosition = table.GetCellPosition(table.ColumnsCount - 1, 0);
		Vector2 maxPositionCorrect = table.MaxPositionCorrect;
		table.MaxPositionCorrect = Vector2.zero;
		maxPositionCorrect.x = maxPosition.x - table.MaxPosition.x;
		table.MaxPositionCorrect = maxPositionCorrect;
	}

	/// <summary>
	/// Example: a visible part of 300x200 gives a box at x 150, y 0, size 300x400.
	/// OnTouchboxChanged then applies the new box.
	/// </summary>
	public static void FitTouchboxAnchorAtElementVertical(DynamicTable table)
	{
		table.TouchBoxX = 0.5f * table.VisiblePartWidth;
		table.TouchBoxY = 0.0f;
		table.TouchBoxWidth = table.VisiblePartWidth;
		table.TouchBoxHeight = 2.0f * table.VisiblePartHeight;

		table.OnTouchboxChanged();
	}

	/// <summary>
	/// Horizontal counterpart: the width is doubled instead of the height, and the box is offset by
	/// half the visible height on y.
	/// </summary>
	public static void FitTouchboxAnchorAtElementHorizontal(DynamicTable table)
	{
		table.TouchBoxX = 0.0f;
		table.TouchBoxY = -0.5f * table.VisiblePartHeight;
		table.TouchBoxWidth = 2.0f * table.VisiblePartWidth;
		table.TouchBoxHeight = table.VisiblePartHeight;

		table.OnTouchboxChanged();
	}

    /// <summary>
    /// Builds N columns by one row. The row height is forced to the visible height before onInitRow
    /// runs, so the caller's callback can still override it.
    /// </summary>
    public static void FillHorizontalWithObjects(DynamicTable table, GameObject[] objects, bool encapsulateModify = true, InitElementDelegate onInitElement = null, InitColumnDelegate onInitColumn = null, InitRowDelegate onInitRow = null)
	{
		var objectsTable = new GameObject[objects.Length, 1];
		for (int i = 0; i < objects.Length; i++)
		{
			objectsTable[i, 0] = objects[i];
		}

		FillWithObjects(table, objectsTable, encapsulateModify, onInitElement, onInitColumn, (t, rowData, rowIndex) =>
		{
			rowData.Height = table.VisiblePartHeight;
			if (onInitRow != null)
			{
				onInitRow(t, rowData, rowIndex);
			}
		});
	}

	/// <summary>
	/// Builds one column by N rows, with the column width forced to the visible width before
	/// onInitColumn runs.
	/// </summary>
	public static void FillVerticalWithObjects(DynamicTable table, GameObject[] objects, bool encapsulateModify = true, InitElementDelegate onInitElement = null, InitColumnDelegate onInitColumn = null, InitRowDelegate onInitRow = null)
	{
		var objectsTable = new GameObject[1, objects.Length];
		for (int i = 0; i < objects.Length; i++)
		{
			objectsTable[0, i] = objects[i];
		}

		FillWithObjects(table, objectsTable, encapsulateModify, onInitElement, (t, columnData, columnIndex) =>
		{
			columnData.Width = table.VisiblePartWidth;
			if (onInitColumn != null)
			{
				onInitColumn(t, columnData, columnIndex);
			}
		}, onInitRow);
	}

	/// <summary>
	/// With encapsulateModify the table is cleared and the fill runs between StartModify and
	/// EndModify; pass false when the caller already wraps its own changes. Null entries are
	/// skipped and get no cell data. Each column width and row height is the largest padded size
	/// among its cells. For example, widths 40 and 60 with paddings 5 and 5 give a column width of
	/// 70; a column of only nulls stays 0.
	/// </summary>
	public static void FillWithObjects(DynamicTable table, GameObject[,] objects, bool encapsulateModify = true, InitElementDelegate onInitElement = null, InitColumnDelegate onInitColumn = null, InitRowDelegate onInitRow = null)
	{
		// Dimension 0 of the array indexes columns and dimension 1 indexes rows.
		float[] maxWidths = new float[objects.GetLength(0)];
		float[] maxHeights = new float[objects.GetLength(1)];

		if (encapsulateModify)
		{
			table.Clear();
			table.StartModify();
		}
		int columnsCount = objects.GetLength(0);
		int rowsCount = objects.GetLength(1);
		table.SetDimension(columnsCount, rowsCount);
		for (int column = 0; column < columnsCount; column++)
		{
			for (int row = 0; row < rowsCount; row++)
			{
				if (objects[column, row] == null)
				{
					continue;
				}
				// An object without a DynamicTableElement gets one added, so any GameObject can be
				// placed in a cell.
				DynamicTableElement element = objects[column, row].GetComponent<DynamicTableElement>();
				if (element == null)
				{
					element = objects[column, row].AddComponent<DynamicTableElement>();
				}

				var data = new DynamicTableElementData
				{
					Pool = new DynamicTableSingleObjectPool(element),
					GetSize = PositionHelper.GetCompoundSize,
					GetCenter = PositionHelper.GetCompoundCenter,
					CellPivot = PositionHelper.Center,
					ElementPivot = PositionHelper.Center,
				};

				// onInitElement runs before measuring, so a change it makes to GetSize or padding
				// alters the computed width and height.
				if (onInitElement != null)
				{
					onInitElement(table, objects[column, row], data, column, row);
				}

				Vector3 size = data.GetSize(objects[column, row]);
				// Paddings 0 and 1 add to the width; paddings 2 and 3 add to the height.
				size.x += data.GetPadding(0);
				size.x += data.GetPadding(1);
				size.y += data.GetPadding(2);
				size.y += data.GetPadding(3);
				if (maxWidths[column] < size.x)
				{
					maxWidths[column] = size.x;
				}
				if (maxHeights[row] < size.y)
				{
					maxHeights[row] = size.y;
				}
				table.SetCellData(column, row, data);
			}
		}
		for (int column = 0; column < columnsCount; column++)
		{
			// Each column's data is read, given its width, passed to the callback, then written
			// back with SetColumnData.
			var data = table.GetColumnData(column);
			data.Width = maxWidths[column];
			if (onInitColumn != null)
			{
				onInitColumn(table, data, column);
			}
			table.SetColumnData(column, data);
		}
		for (int row = 0; row < rowsCount; row++)
		{
			var data = table.GetRowData(row);
			data.Height = maxHeights[row];
			if (onInitRow != null)
			{
				onInitRow(table, data, row);
			}
			table.SetRowData(row, data);
		}
		if (encapsulateModify)
		{
			table.EndModify();
		}
	}

	/// <summary>
	/// The caller must invoke releaseElement to return the popped element to the same pool it came
	/// from.
	/// </summary>
	public static void CreateElement(DynamicTableElementData data, out DynamicTableElement element, out ActionDelegate releaseElement)
	{
		element = data.Pool.Pop();
		element.Initialize(data);
		releaseElement = GetReleaseElementDelegate(data.Pool, element);
	}

	/// <summary>
	/// Pops an element, initializes it, measures its GameObject, and pushes it back at once. Only
	/// the x and y of the size are returned.
	/// </summary>
	public static Vector2 CheckSize(DynamicTableElementData data, PositionHelper.GetSizeDelegate getSize)
	{
		DynamicTableElement element;
		ActionDelegate releaseElement;
		CreateElement(data, out element, out releaseElement);
		Vector2 size = MathHelper.ToVector2(getSize(element.gameObject));
		releaseElement();
		return size;
	}

	public static Vector2 CheckSize(DynamicTableElementData data)
	{
		return CheckSize(data, PositionHelper.GetSize);
	}

	public static void SetCellDataInColumn(DynamicTable table, int columnIndex, List<DynamicTableElementData> data)
	{
		SetCellDataInColumn(table, columnIndex, 0, data);
	}

	/// <summary>
	/// Writes data[i] to row initialRowIndex + i of one column; an empty list writes nothing.
	/// </summary>
	public static void SetCellDataInColumn(DynamicTable table, int columnIndex, int initialRowIndex, List<DynamicTableElementData> data)
	{
		for (int i = 0; i < data.Count; i++)
		{
			table.SetCellData(columnIndex, initialRowIndex + i, data[i]);
		}
	}

	public static void SetCellDataInRow(DynamicTable table, int rowIndex, List<DynamicTableElementData> data)
	{
		SetCellDataInRow(table, rowIndex, 0, data);
	}

	/// <summary>
	/// Row counterpart: data[i] goes to column initialColumnIndex + i.
	/// </summary>
	public static void SetCellDataInRow(DynamicTable table, int rowIndex, int initialColumnIndex, List<DynamicTableElementData> data)
	{
		for (int i = 0; i < data.Count; i++)
		{
			table.SetCellData(initialColumnIndex + i, rowIndex, data[i]);
		}
	}

	/// <summary>
	/// Looks up the cell nearest to the root moved down by position.y, optionally remaps its row,
	/// and returns that row's position in column 0. x is copied from the request, so only the
	/// vertical axis snaps.
	/// </summary>
	private static Vector2 ConstraintPositionAnchorAtElementVertical(DynamicTable table, Vector2 position, GetAvailableAnchorIndexDelegate getAvailableAnchorIndex)
	{
		int columnNumber, rowNumber;
		bool outside;
		table.GetNearestCell(table.Root.position - new Vector3(0.0f, position.y, 0.0f), out columnNumber, out rowNumber, out outside);

		if (getAvailableAnchorIndex != null)
		{
			rowNumber = getAvailableAnchorIndex(table, rowNumber);
		}

		Vector3 elementPosition = table.GetCellPosition(0, rowNumber);
		elementPosition.x = position.x;
		return elementPosition;
	}

	private static Vector2 ConstraintPositionAnchorAtElementHorizontal(DynamicTable table, Vector2 position, GetAvailableAnchorIndexDelegate getAvailableAnchorIndex)
	{
		int columnNumber, rowNumber;
		bool outside;
		// Moves right by position.x, while the vertical version subtracts y; y is then copied from
		// the request, so only the horizontal axis snaps.
		table.GetNearestCell(table.Root.position + new Vector3(position.x, 0.0f, 0.0f), out columnNumber, out rowNumber, out outside);
		if (getAvailableAnchorIndex != null)
		{
			columnNumber = getAvailableAnchorIndex(table, columnNumber);
		}

		Vector3 elementPosition = table.GetCellPosition(columnNumber, 0);
		elementPosition.y = position.y;
		return elementPosition;
	}

	/// <summary>
	/// The closure holds this pool and element, so calling it later pushes that exact element back.
	/// </summary>
	private static ActionDelegate GetReleaseElementDelegate(AbstractPool<DynamicTableElement> pool, DynamicTableElement element)
	{
		return () => pool.Push(element);
	}
}
