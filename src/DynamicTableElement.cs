using UnityEngine;

/// <summary>
/// The object shown in a table cell while the cell is visible. The table sets the pool, the table and
/// the cell, then Initialize hands the cell's data to DoInitialize; Clear runs before it goes back to its pool.
/// </summary>
public class DynamicTableElement : MonoBehaviour
{
	private DynamicTableElementData data;

	public AbstractPool<DynamicTableElement> Pool { get; set; }
	public DynamicTable Table { get; set; }
	public int ColumnIndex { get; set; }
	public int RowIndex { get; set; }

	public void Initialize(DynamicTableElementData data)
	{
		this.data = data;
		DoInitialize(data);
	}

	/// <summary>
	/// Runs DoInitialize again with the data last given.
	/// </summary>
	public void Reinitialize()
	{
		DoInitialize(data);
	}

	public void Clear()
	{
		data = null;
	}

	protected virtual void DoInitialize(DynamicTableElementData data)
	{
	}
}
