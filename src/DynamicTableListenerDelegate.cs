/*
 * Turns the table's listener callbacks into public multicast fields: each interface method
 * forwards its arguments, with the table put first, to the field of the same name, and does
 * nothing when that field has no subscribers. The table passed along is the one stored by Attach,
 * apart from OnAttach and OnDetach, which pass their own argument.
 */
using UnityEngine;

/// <summary>
/// A table listener that hands each callback on to the multicast field of the same name, with the table
/// first: subscribe with Listeners.OnPositionChanged += (table, changed, oldPosition) => ...
/// </summary>
public class DynamicTableListenerDelegate : DynamicTableListener
{
	/// <summary>
	/// These are plain public fields, not events, so assigning with = drops every earlier
	/// subscriber; add with += and remove with -=.
	/// </summary>
	public ActionDelegate<DynamicTable> OnAttach;
	public ActionDelegate<DynamicTable> OnDetach;
	/// <summary>
	/// elementData is the cell's description: its pool, its size and centre functions, pivots, z
	/// and paddings.
	/// </summary>
	public ActionDelegate<DynamicTable, int, int, DynamicTableElementData> BeforeElementCreated;
	public ActionDelegate<DynamicTable, int, int, DynamicTableElementData, DynamicTableElement> AfterElementCreated;
	public ActionDelegate<DynamicTable, int, int, DynamicTableElementData, DynamicTableElement> BeforeElementReleased;
	public ActionDelegate<DynamicTable, int, int, DynamicTableElementData> AfterElementReleased;
	public ActionDelegate<DynamicTable> OnElementsManaged;
	public ActionDelegate<DynamicTable, bool, Vector2> OnPositionChanged;
	/// <summary>
	/// The four floats keep the interface's order: the scroll range along x, then the bar's y
	/// position and height.
	/// </summary>
	public ActionDelegate<DynamicTable, GameObject, float, float, float, float> OnScrollBarXAttached;
	public ActionDelegate<DynamicTable, GameObject> OnScrollBarXDetached;
	public ActionDelegate<DynamicTable, GameObject, float, float, float, float> OnScrollBarYAttached;
	public ActionDelegate<DynamicTable, GameObject> OnScrollBarYDetached;
	public ActionDelegate<DynamicTable, Vector3> OnPressed;
	public ActionDelegate<DynamicTable, Vector3> OnReleased;
	/// <summary>
	/// updateTarget maps seconds since the start to a position; built by
	/// DynamicTableStandardFunctions, going from (0, 0) to (10, 0) in 2 seconds gives (7.5, 0)
	/// after 1 second.
	/// </summary>
	public ActionDelegate<DynamicTable, Vector3, float, DynamicTable.UpdateTargetDelegate> OnTargetStarted;
	public ActionDelegate<DynamicTable> OnTargetCancelled;
	public ActionDelegate<DynamicTable> OnTargetFinished;

	/// <summary>
	/// Stays null until Attach; a listener added to a table any other way hands null to every
	/// subscriber except those of OnAttach and OnDetach.
	/// </summary>
	private DynamicTable table;

	/// <summary>
	/// Listens to the table from now on.
	/// </summary>
	public void Attach(DynamicTable table)
	{
		// Stored before AddListener so that any callback the table makes while adding already
		// carries it.
		this.table = table;
		table.AddListener(this);
	}

	void DynamicTableListener.OnAttach(DynamicTable table)
	{
		// Uses the argument rather than the stored table, so it is right even when this listener
		// was added without Attach.
		if (OnAttach != null) OnAttach(table);
	}

	void DynamicTableListener.OnDetach(DynamicTable table)
	{
		if (OnDetach != null) OnDetach(table);
	}

	void DynamicTableListener.BeforeElementCreated(int columnIndex, int rowIndex, DynamicTableElementData elementData)
	{
		if (BeforeElementCreated != null) BeforeElementCreated(table, columnIndex, rowIndex, elementData);
	}

	void DynamicTableListener.AfterElementCreated(int columnIndex, int rowIndex, DynamicTableElementData elementData, DynamicTableElement element)
	{
		if (AfterElementCreated != null) AfterElementCreated(table, columnIndex, rowIndex, elementData, element);
	}

	void DynamicTableListener.BeforeElementReleased(int columnIndex, int rowIndex, DynamicTableElementData elementData, DynamicTableElement element)
	{
		if (BeforeElementReleased != null) BeforeElementReleased(table, columnIndex, rowIndex, elementData, element);
	}

	void DynamicTableListener.AfterElementReleased(int columnIndex, int rowIndex, DynamicTableElementData elementData)
	{
		if (AfterElementReleased != null) AfterElementReleased(table, columnIndex, rowIndex, elementData);
	}

	void DynamicTableListener.OnElementsManaged()
	{
		if (OnElementsManaged != null) OnElementsManaged(table);
	}

	void DynamicTableListener.OnPositionChanged(bool changeAfterModifyTable, Vector2 oldPosition)
	{
		if (OnPositionChanged != null) OnPositionChanged(table, changeAfterModifyTable, oldPosition);
	}

	void DynamicTableListener.OnScrollBarXAttached(GameObject scroll, float minPositionX, float maxPositionX, float yPosition, float height)
	{
		if (OnScrollBarXAttached != null) OnScrollBarXAttached(table, scroll, minPositionX, maxPositionX, yPosition, height);
	}

	void DynamicTableListener.OnScrollBarXDetached(GameObject scroll)
	{
		if (OnScrollBarXDetached != null) OnScrollBarXDetached(table, scroll);
	}

	void DynamicTableListener.OnScrollBarYAttached(GameObject scroll, float minPositionY, float maxPositionY, float xPosition, float width)
	{
		if (OnScrollBarYAttached != null) OnScrollBarYAttached(table, scroll, minPositionY, maxPositionY, xPosition, width);
	}

	void DynamicTableListener.OnScrollBarYDetached(GameObject scroll)
	{
		if (OnScrollBarYDetached != null) OnScrollBarYDetached(table, scroll);
	}

	void DynamicTableListener.OnPressed(Vector3 position)
	{
		if (OnPressed != null) OnPressed(table, position);
	}

	void DynamicTableListener.OnReleased(Vector3 position)
	{
		if (OnReleased != null) OnReleased(table, position);
	}

	void DynamicTableListener.OnTargetStarted(Vector3 targetPosition, float targetTime, DynamicTable.UpdateTargetDelegate updateTarget)
	{
		if (OnTargetStarted != null) OnTargetStarted(table, targetPosition, targetTime, updateTarget);
	}

	void DynamicTableListener.OnTargetCancelled()
	{
		if (OnTargetCancelled != null) OnTargetCancelled(table);
	}

	void DynamicTableListener.OnTargetFinished()
	{
		if (OnTargetFinished != null) OnTargetFinished(table);
	}
}
