using UnityEngine;

/// <summary>
/// What a table cell holds: the pool its element comes from, how the element is measured and aligned
/// in the cell, its z and its paddings (which add to the cell's size when a table is filled).
/// </summary>
public class DynamicTableElementData
{
	private readonly float[] paddings = new float[4];

	public AbstractPool<DynamicTableElement> Pool { get; set; }
	public PositionHelper.GetSizeDelegate GetSize { get; set; }
	public PositionHelper.GetCenterDelegate GetCenter { get; set; }
	public Vector3 CellPivot { get; set; }
	public Vector3 ElementPivot { get; set; }
	public float PositionZ { get; set; }

	/// <summary>
	/// The padding of a side, by the RectPadSide order.
	/// </summary>
	public float GetPadding(int side)
	{
		return paddings[side];
	}

	public void SetPadding(RectPadSide side, float value)
	{
		paddings[(int)side] = value;
	}
}
