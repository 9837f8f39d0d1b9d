/*
 * The contract a DynamicTable uses to notify a listener: attach and detach, each element created
 * or released at a column and row, elements managed, position changes, horizontal or vertical
 * scroll bars attached or detached, press and release, and target moves started, cancelled or
 * finished.
 */
using UnityEngine;

public interface DynamicTableListener
{
    void OnAttach(DynamicTable table);
    void OnDetach(DynamicTable table);

    /// <summary>
    /// Of the Before and After pairs, only AfterElementCreated and BeforeElementReleased also
    /// receive the DynamicTableElement along with its data.
    /// </summary>
    void BeforeElementCreated(int columnIndex, int rowIndex, DynamicTableElementData elementData);
    void AfterElementCreated(int columnIndex, int rowIndex, DynamicTableElementData elementData, DynamicTableElement element);
    void BeforeElementReleased(int columnIndex, int rowIndex, DynamicTableElementData elementData, DynamicTableElement element);
    void AfterElementReleased(int columnIndex, int rowIndex, DynamicTableElementData elementData);

    void OnElementsManaged();
    void OnPositionChanged(bool changeAfterModifyTable, Vector2 oldPosition);

    void OnScrollBarXAttached(GameObject scroll, float minPositionX, float maxPositionX, float yPosition, float height);
    void OnScrollBarXDetached(GameObject scroll);

    void OnScrollBarYAttached(GameObject scroll, float minPositionY, float maxPositionY, float xPosition, float width);
    void OnScrollBarYDetached(GameObject scroll);

    void OnPressed(Vector3 position);
    void OnReleased(Vector3 position);

    void OnTargetStarted(Vector3 targetPosition, float targetTime, DynamicTable.UpdateTargetDelegate updateTarget);
    void OnTargetCancelled();
    void OnTargetFinished();
}
