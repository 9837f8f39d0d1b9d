/*
 * Carousel listener for a single-row table: scrolling snaps to the nearest column, and each
 * element is scaled, shifted and optionally faded by its distance from the current x position.
 * After elements are managed it caches each carousel element's cell x and sets the maximum bound
 * to the last column. Each position change recomputes every element's transform and fires OnSwipe
 * on the first user move.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class DynamicTableHorizontalCarouselAlikeBehaviour : DynamicTableListenerMonoAdapter
{
	/// <summary>
	/// Scale is SizeFactorPerUnit raised to the distance, so 0.8 at distance 2 gives 0.64. Alpha is
	/// 1 minus AlphaFactorPerUnit times the distance, and values at or below 0.01 turn fading off.
	/// </summary>
	public float SizeFactorPerUnit = 0.8f;
	public float XShiftFactorPerUnit = 0.0f;
	public float ZShiftFactorPerUnit = 0.02f;
	public float AlphaFactorPerUnit = 0.0f;
	public bool SortMenuElementAfterChangePosition = true;
	public ActionDelegate OnSwipe;

	/// <summary>
	/// These two lists run in parallel: index i in both refers to the same element, and columns
	/// whose element is not a carousel element are left out of both.
	/// </summary>
	private List<float> elementsPositions = new List<float>(20);
	private List<DynamicTableHorizontalCarouselAlikeElement> elements = new List<DynamicTableHorizontalCarouselAlikeElement>();
	private Boolean userHasMovedCarousel = false;

	public override void OnAttach(DynamicTable table)
	{
		table.SetTargetPositionConstraint(ConstraintPosition);
	}

	public override void OnElementsManaged()
	{
		elementsPositions.Clear();
		elements.Clear();
		for (int i = 0; i < Table.ColumnsCount; i++)
		{
			var element = Table.GetCellElement(i, 0) as DynamicTableHorizontalCarouselAlikeElement;
			if (element == null)
			{
				continue;
			}
			var position = Table.GetCellPosition(i, 0);
			elementsPositions.Add(position.x);
			elements.Add(element);
		}
		// The correction is cleared before MaxPosition is read, and its y is zeroed, so only the
		// horizontal maximum changes.
		Table.MaxPositionCorrect = Vector2.zero;
		var maxPosition = Table.GetCellPosition(Table.ColumnsCount - 1, 0);
		maxPosition.y = 0.0f;
		Table.MaxPositionCorrect = maxPosition - Table.MaxPosition;
	}

	public override void OnPositionChanged(bool changeAfterModifyTable, Vector2 oldPosition)
	{
		// OnSwipe fires once, on the first position change that is not caused by modifying the
		// table and starts from a nonzero x. The flag then stays set.
		if (!changeAfterModifyTable && oldPosition.x != 0 && !userHasMovedCarousel)
		{
			if (OnSwipe != null)
				OnSwipe();

			userHasMovedCarousel = true;
		}

		for (int i = 0; i < elements.Count; i++)
		{
			float distance = Mathf.Abs(elementsPositions[i] - Table.Position.x);
			float sizeFactor = Mathf.Pow(SizeFactorPerUnit, distance);
			elements[i].ResizableObject.localScale = sizeFactor * Vector3.one;
			// The x shift grows with the cube of the distance and keeps the offset's sign. For
			// example, an offset of -2 with a factor of 0.1 gives 0.1 × -2 × 4 = -0.8.
			elements[i].ResizableObject.transform.localPosition = new Vector3(XShiftFactorPerUnit * (elementsPositions[i] - Table.Position.x) * distance * distance,  0.0f, ZShiftFactorPerUnit * distance);
			if (AlphaFactorPerUnit > 0.01f)
			{
				elements[i].gameObject.SetVisibilityRecursively(1.0f - AlphaFactorPerUnit * distance);
			}
		}
		if (SortMenuElementAfterChangePosition && Table != null && Table.MenuManager != null)
		{
			Table.MenuManager.SortElements();
		}
	}

	/// <summary>
	/// Snaps the x axis to the nearest column's position and keeps the requested y; it reads the
	/// Table property rather than the table argument.
	/// </summary>
	private Vector2 ConstraintPosition(DynamicTable table, Vector2 position)
	{
		int columnNumber, rowNumber;
		bool outside;
		Table.GetNearestCell(Table.Root.position + new Vector3(position.x, 0.0f, 0.0f), out columnNumber, out rowNumber, out outside);
		Vector3 elementPosition = Table.GetCellPosition(columnNumber, 0);
		elementPosition.y = position.y;
		return elementPosition;
	}
}
