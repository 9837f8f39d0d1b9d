using UnityEngine;

/// <summary>
/// A carousel cell: the carousel scales and shifts its ResizableObject.
/// </summary>
public class DynamicTableHorizontalCarouselAlikeElement : DynamicTableElement
{
	public Transform ResizableObject;
}
