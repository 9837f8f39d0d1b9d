using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// A 4x4 table window at the screen centre (world -2..2), in a menu that gets the touches.
/// </summary>
public class DynamicTableTests : EngineTest
{
	private readonly MainMenuManager manager;
	private readonly DynamicTable table;
	private readonly GameObject tableObject;

	public DynamicTableTests()
	{
		var root = new GameObject("Scene");
		root.SetActive(false);
		Camera camera = new GameObject("MenuCamera").AddComponent<Camera>();
		camera.orthographicSize = 6.4f;
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.transform.parent = root.transform;
		new GameObject("InputManager", typeof(InputManager)).transform.parent = root.transform;
		manager = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();
		manager.MenuCamera = camera;
		manager.transform.parent = root.transform;
		var menu = new GameObject("TableMenu", typeof(MenuManager), typeof(MenuEventCallback));
		menu.transform.parent = manager.transform;
		tableObject = new GameObject("Table");
		tableObject.transform.parent = menu.transform;
		tableObject.transform.position = new Vector3(-2f, 2f, 0f);
		table = tableObject.AddComponent<DynamicTable>();
		table.VisiblePartWidth = 4f;
		table.VisiblePartHeight = 4f;
	}

	private void Start()
	{
		tableObject.transform.root.gameObject.SetActive(true);
		table.FitTouchboxToVisiblePart();
		Host.RunFrame(0.02f);
		manager.SetActiveMenu("TableMenu");
	}

	private static GameObject Box(string name, float width, float height)
	{
		var box = new GameObject(name, typeof(SpriteRenderer));
		box.GetComponent<SpriteRenderer>().size = new Vector2(width, height);
		return box;
	}

	/// <summary>
	/// Rows of heights 1, 2.5, 3 and 1, each with 0.25 padding above and below: rows start at 0, 1.5, 4.5 and 8.
	/// </summary>
	private GameObject[] FillColumn()
	{
		var boxes = new[] { Box("A", 1f, 1f), Box("B", 1f, 2.5f), Box("C", 1f, 3f), Box("D", 1f, 1f) };
		DynamicTableHelper.FillVerticalWithObjects(table, boxes, true, (t, gameObject, data, column, row) =>
		{
			data.SetPadding(RectPadSide.Up, 0.25f);
			data.SetPadding(RectPadSide.Down, 0.25f);
		});
		return boxes;
	}

	private static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Host.RunFrame(0.02f);
	}

	/// <summary>
	/// A finger at the screen centre, moved by the given pixels frame after frame, then held.
	/// </summary>
	private static void Drag(float dx, float dy, int moves, int holdFrames)
	{
		Host.TouchDown(0, new Vector2(360f, 640f));
		Host.RunFrame(0.02f);
		for (int i = 1; i <= moves; i++)
		{
			Host.TouchMove(0, new Vector2(360f + i * dx, 640f + i * dy));
			Host.RunFrame(0.02f);
		}
		Frames(holdFrames);
	}

	private static void AssertNear(float expected, float actual)
	{
		Assert.Equal(expected, actual, 3);
	}

	[Fact]
	public void FillVerticalLaysObjectsOutTopToBottomAndCreatesOnlyVisibleCells()
	{
		Start();
		GameObject[] boxes = FillColumn();
		Assert.Equal(new Vector2(4f, 9.5f), table.Size);
		AssertNear(5.5f, table.MaxPosition.y);
		// Window 0..4: rows 0 and 1 have elements, centred in their cells at x 0.
		Assert.Same(boxes[0].GetComponent<DynamicTableElement>(), table.GetCellElement(0, 0));
		Assert.Same(table.Root, boxes[1].transform.parent);
		Assert.Null(table.GetCellElement(0, 2));
		AssertNear(0f, boxes[0].transform.position.x);
		AssertNear(2f - 0.75f, boxes[0].transform.position.y);
		AssertNear(2f - 3f, boxes[1].transform.position.y);

		table.Position = new Vector2(0f, 3f);
		Assert.Null(table.GetCellElement(0, 0));
		Assert.NotNull(table.GetCellElement(0, 1));
		Assert.Same(boxes[2].GetComponent<DynamicTableElement>(), table.GetCellElement(0, 2));
		Assert.Null(table.GetCellElement(0, 3));
		AssertNear(2f + 3f - 6.25f, boxes[2].transform.position.y);
	}

	[Fact]
	public void DragScrollsFlingGlidesToAStopAndOverscrollSpringsBack()
	{
		Start();
		FillColumn();
		var finished = new List<float>();
		table.Listeners.OnTargetFinished += (t) => finished.Add(t.Position.y);
		// Pulled down past the top by 1 unit a frame: the first unit follows the finger, then the moves
		// are damped by 1 / (1 + 2 * out / 4); held still, then let go, it springs back to 0.
		Drag(0f, -100f, 3, 10);
		AssertNear(-1f - 2f / 3f - 6f / 11f, table.Position.y);
		Host.TouchUp(0);
		Frames(1);
		Assert.True(table.IsTargeting);
		Frames(10);
		Assert.Equal(new[] { 0f }, finished);
		Assert.False(table.IsTargeting);

		// 0.2 units up a frame for 4 frames, let go while moving: 0.8 units in 0.1 s glide on 8^2 / 20.
		Drag(0f, 20f, 4, 0);
		AssertNear(0.8f, table.Position.y);
		Host.TouchUp(0);
		Frames(1);
		Assert.True(table.IsTargeting);
		Frames(3);
		float gliding = table.Position.y;
		Assert.InRange(gliding, 1f, 3.9f);
		Frames(50);
		AssertNear(4f, table.Position.y);
		Assert.Equal(2, finished.Count);
	}

	[Fact]
	public void TargetToPositionGlidesThereAndCallsBackOnceAndAnchoredCallbacksRunAtRestOnce()
	{
		Start();
		FillColumn();
		var log = new List<string>();
		// 2 units at Acceleration 10 take sqrt(0.4) = 0.63 s.
		table.TargetToPosition(new Vector2(0f, 2f), () => log.Add("finish 1"), () => log.Add("cancel 1"));
		table.NotifyWhenAnchored((t) => log.Add("anchored at " + t.Position.y));
		Frames(10);
		Assert.InRange(table.Position.y, 0.5f, 1.9f);
		Assert.Empty(log);
		Frames(25);
		Assert.Equal(new[] { "anchored at 2", "finish 1" }, log);

		// At rest the callback runs at once. Neither runs again when the app pauses, when a touch is
		// cancelled or when the next target starts; an interrupted target reports its cancel.
		table.NotifyWhenAnchored((t) => log.Add("at rest"));
		Host.Pause(true);
		table.CancelTouch();
		table.TargetToPosition(new Vector2(0f, 9f), () => log.Add("finish 2"), () => log.Add("cancel 2"));
		Frames(2);
		table.TargetToPosition(Vector2.zero);
		Frames(50);
		AssertNear(0f, table.Position.y);
		Assert.Equal(new[] { "anchored at 2", "finish 1", "at rest", "cancel 2" }, log);
	}

	[Fact]
	public void InsertRemoveSwapAndClearRelayoutAndNearestCellFindsTheRowUnderAPoint()
	{
		Start();
		GameObject[] boxes = FillColumn();
		GameObject inserted = Box("E", 1f, 0.5f);
		var data = new DynamicTableElementData { Pool = new DynamicTableSingleObjectPool(inserted.AddComponent<DynamicTableElement>()), GetSize = PositionHelper.GetSize, GetCenter = PositionHelper.GetCenterFromBounds, CellPivot = PositionHelper.Center, ElementPivot = PositionHelper.Center };
		// A row 1 high at 1: rows start at 0, 1.5, 2.5, 5.5 and 9.
		table.InsertRow(1, new DynamicTable.RowData(1f));
		table.SetCellData(0, 1, data);
		AssertNear(10.5f, table.Size.y);
		AssertNear(0f, inserted.transform.position.y);
		AssertNear(-2f, boxes[1].transform.position.y);
		int column, row;
		bool inside;
		table.GetNearestCell(new Vector3(0f, 2f - 5f, 0f), out column, out row, out inside);
		Assert.Equal(new object[] { 0, 2, true }, new object[] { column, row, inside });
		table.GetNearestCell(new Vector3(9f, -20f, 0f), out column, out row, out inside);
		Assert.Equal(new object[] { 0, 4, false }, new object[] { column, row, inside });

		// Without the first row: 0, 1, 4, 7.5.
		table.RemoveRow(0);
		AssertNear(9f, table.Size.y);
		Assert.Same(inserted.GetComponent<DynamicTableElement>(), table.GetCellElement(0, 0));
		AssertNear(1.5f, inserted.transform.position.y);
		AssertNear(-0.5f, boxes[1].transform.position.y);
		table.GetNearestCell(new Vector3(0f, 2f - 5f, 0f), out column, out row, out inside);
		Assert.Equal(2, row);

		// Swapped, each element is centred in the other's cell.
		table.SwapData(0, 0, 0, 1);
		Assert.Same(boxes[1].GetComponent<DynamicTableElement>(), table.GetCellElement(0, 0));
		AssertNear(1.5f, boxes[1].transform.position.y);
		AssertNear(-0.5f, inserted.transform.position.y);
		Assert.Same(data, table.GetCellData(0, 1));

		table.Clear();
		Assert.Null(table.GetCellElement(0, 0));
		Assert.Null(table.GetCellData(0, 1));
		AssertNear(9f, table.Size.y);
	}

	[Fact]
	public void RowsSetOneByOneAndAPaddedFirstRowStackDownAndItsBottomPaddingIsPartOfIt()
	{
		Start();
		table.InitializeRegularGrid(1, 2, 1f, 1f);
		AssertNear(1.5f, table.GetCellPosition(0, 1).y);
		// Padding 0.5 above and 1 below: the new first row spans 0..2.5, centred at 1.
		var first = new DynamicTable.RowData(1f);
		first.TopPadding = 0.5f;
		first.BottomPadding = 1f;
		table.InsertRow(0, first);
		AssertNear(1f, table.GetCellPosition(0, 0).y);
		int column, row;
		bool inside;
		table.GetNearestCell(new Vector3(-1.5f, 2f - 2.2f, 0f), out column, out row, out inside);
		Assert.Equal(0, row);
	}

	[Fact]
	public void CentredRowsAndColumnsStayCentredWhenTheirPaddingsAreCleared()
	{
		Start();
		GameObject box = Box("A", 1f, 1f);
		DynamicTableHelper.FillWithObjects(table, new GameObject[,] { { box, null }, { null, null } }, true, null,
			(t, column, i) => { column.Width = 1f; column.IsCentered = true; }, (t, row, i) => { row.Height = 1f; row.IsCentered = true; });
		table.ClearRowsPaddings();
		table.ClearColumnsPaddings();
		// Scrolled away and back, A is laid out again at the centre of the 2x2 grid.
		table.Position = new Vector2(0f, 10f);
		table.Position = Vector2.zero;
		AssertNear(-1f, box.transform.position.x);
		AssertNear(1f, box.transform.position.y);
	}

	[Fact]
	public void ATableWithRowsButNoColumnsHasNoElements()
	{
		Start();
		table.InitializeRegularGrid(0, 2, 1f, 1f);
		List<DynamicTableElement> elements;
		List<DynamicTableElementData> data;
		table.GetCurrentlyCreatedElements(out elements, out data);
		Assert.Empty(elements);
	}

	[Fact]
	public void AScrollBarAttachedBeforeAFillIsSizedToTheFilledRows()
	{
		Start();
		GameObject bar = Box("Bar", 1f, 1f);
		table.SetScrollBarY(bar, 0f, 1f, 1f, 0.1f);
		FillColumn();
		// The window shows 4 of the 9.5 rows high.
		Assert.True(bar.GetComponent<Renderer>().enabled);
		AssertNear(4f * 4f / 9.5f, bar.GetSize().y);
	}

	[Fact]
	public void ListenersHearPositionChangesAndElementsComingAndGoingAndTheTouchBoxIsTheWindow()
	{
		Start();
		var log = new List<string>();
		table.Listeners.OnPositionChanged += (t, changed, old) => log.Add("position " + t.Position.y + " from " + old.y + (changed ? " after modify" : ""));
		table.Listeners.AfterElementCreated += (t, column, row, data, element) => log.Add("created " + row + " " + element.name);
		table.Listeners.BeforeElementReleased += (t, column, row, data, element) => log.Add("releasing " + element.name);
		table.Listeners.AfterElementReleased += (t, column, row, data) => log.Add("released " + row);
		FillColumn();
		table.Position = new Vector2(0f, 3f);
		Assert.Equal(new[] { "created 0 A", "created 1 B", "position 0 from 0 after modify", "releasing A", "released 0", "created 2 C", "position 3 from 0" }, log);

		Assert.True(table.IsInTouchBox(-2f, 2f) && table.IsInTouchBox(2f, -2f));
		Assert.False(table.IsInTouchBox(2.1f, 0f) || table.IsInTouchBox(0f, -2.1f) || table.IsInTouchBox(0f, 2.1f));
	}

	[Fact]
	public void CarouselScalesCardsByDistanceAndSnapsToTheNearestColumn()
	{
		var carousel = tableObject.AddComponent<DynamicTableHorizontalCarouselAlikeBehaviour>();
		carousel.Table = table;
		int swipes = 0;
		carousel.OnSwipe = () => swipes++;
		table.DisableManageElements = true;
		Start();
		var cards = new GameObject[5];
		var pictures = new Transform[5];
		for (int i = 0; i < 5; i++)
		{
			cards[i] = new GameObject("Card" + i);
			pictures[i] = Box("Picture" + i, 1f, 1f).transform;
			pictures[i].parent = cards[i].transform;
			cards[i].AddComponent<DynamicTableHorizontalCarouselAlikeElement>().ResizableObject = pictures[i];
		}
		// Cards 1 wide, centred at 0.5 to 4.5: the scroll reaches the last centre.
		DynamicTableHelper.FillHorizontalWithObjects(table, cards);
		AssertNear(4.5f, table.MaxPosition.x);
		AssertNear(Mathf.Pow(0.8f, 0.5f), pictures[0].localScale.x);

		// Dragged 1.3 to the left and let go at rest: it settles on the card under 1.3, centred at 1.5.
		Drag(-65f, 0f, 2, 10);
		AssertNear(1.3f, table.Position.x);
		Host.TouchUp(0);
		Frames(20);
		AssertNear(1.5f, table.Position.x);
		AssertNear(1f, pictures[1].localScale.x);
		AssertNear(0.8f, pictures[2].localScale.y);
		AssertNear(0.64f, pictures[3].localScale.x);
		AssertNear(0.04f, pictures[3].localPosition.z);
		Assert.Equal(1, swipes);
	}

	[Fact]
	public void HorizontalAnchorHelperLetsTheTableScrollToItsLastColumnAndRestOnOne()
	{
		Start();
		table.Listeners.OnElementsManaged += DynamicTableHelper.OnElementsManagedAnchorAtElementHorizontal;
		table.SetTargetPositionConstraint(DynamicTableHelper.GenerateConstraintPositionAnchorAtElementHorizontal(null));
		DynamicTableHelper.FillHorizontalWithObjects(table, new[] { Box("A", 1f, 1f), Box("B", 1f, 1f), Box("C", 1f, 1f), Box("D", 1f, 1f), Box("E", 1f, 1f) });
		// Columns centred at 0.5 to 4.5; dragged 3.3 to the left, it settles on the column under 3.3.
		Drag(-110f, 0f, 3, 10);
		Host.TouchUp(0);
		Frames(20);
		AssertNear(3.5f, table.Position.x);
		AssertNear(-4.5f, table.MinPosition.x);
	}

	[Fact]
	public void DragRulesLockAnAxisWithNothingToScrollClampAtTheBoundsAndEndAtTheTouchBox()
	{
		table.AllowScrollWhenEverythingIsVisible = false;
		table.AllowOutOfTouchbox = false;
		Start();
		DynamicTableHelper.FillVerticalWithObjects(table, new[] { Box("A", 1f, 1f) });
		Drag(0f, 50f, 2, 0);
		AssertNear(0f, table.Position.y);
		Host.TouchUp(0);
		Frames(5);

		FillColumn();
		table.AllowOutOfBounds = false;
		Drag(0f, -50f, 2, 0);
		AssertNear(0f, table.Position.y);
		Host.TouchUp(0);
		Frames(5);

		// Up 1.5 a frame: the second move leaves the box (top at 2) and ends the drag where it was, with no glide.
		Drag(0f, 150f, 3, 0);
		AssertNear(1.5f, table.Position.y);
		Host.TouchUp(0);
		Frames(5);
		AssertNear(1.5f, table.Position.y);
	}
}
