/*
 * Shows a scrolling page of text, such as credits or info, with a matching top icon. Show stores
 * the text and icon on the menu before switching to it, and OnLoad wraps the text, puts it in a
 * one-cell table and scrolls back to the start. Closing by button or back event always returns to
 * the main menu.
 */
using UnityEngine;

public class TextMenu : BfSoloMenu
{
	public enum TopIcon
	{
		Credits,
		Info
	}

	private string textContent;
	private TopIcon icon;

	public DynamicTable Table;
	public Button CloseButton;
	public tk2dTextMesh Text;

	public Button TopArrow;
	public Button BottomArrow;

	public GameObject CreditsTopIcon;
	public GameObject InfoTopIcon;

	public override void Initialize()
	{
		base.Initialize();
		Table.Listeners.OnPositionChanged += (table, changed, oldPosition) => BfSoloMenuHelper.ProcessSwipeWithButtons(Table, TopArrow, BottomArrow, null, null);
	}

	public override void OnLoad()
	{
		base.OnLoad();
		// Committing before wrapping and again after lets the wrap measure the new text and then
		// apply the inserted line breaks.
		Text.text = textContent;
		Text.Commit();
		// Wraps lines to 80% of the table's visible width.
		TextHelper.WrapLines(Text, 0.8f * Table.VisiblePartWidth, 500, 0.25f);
		Text.Commit();
		DynamicTableHelper.FillVerticalWithObjects(Table, new GameObject[] { Text.gameObject }, true, (table, gameObject, data, column, row) =>
		{
			data.PositionZ = -0.3f;
			// Top pivots keep the text's first line at the top of its cell regardless of text
			// length.
			data.CellPivot = PositionHelper.Top;
			data.ElementPivot = PositionHelper.Top;
			data.SetPadding(RectPadSide.Down, 0.2f);
			data.SetPadding(RectPadSide.Up, 0.2f);
		});
		Table.FitTouchboxToVisiblePart();
		// Starts each opening at MinPosition instead of where the previous text was left.
		Table.Position = Table.MinPosition;

		CreditsTopIcon.SetActive(icon == TopIcon.Credits);
		InfoTopIcon.SetActive(icon == TopIcon.Info);
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		BfSoloMenuHelper.ProcessSwipeWithButtons(Table, TopArrow, BottomArrow, element, evt);

		if (element == CloseButton && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
		{
			BfSoloMenuHelper.MoveToMainMenu();
		}
	}
	public override void OnUncaughtEvent(MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Back)
		{
			BfSoloMenuHelper.MoveToMainMenu();
		}
	}

	public static void Show(string text, TopIcon icon)
	{
		TextMenu menu = MainMenuManager.Instance.Menus["TextMenu"].EventCallback as TextMenu;
		// These fields are read only in OnLoad, so they must be set before the menu change
		// triggers that load.
		menu.textContent = text;
		menu.icon = icon;
		BfSoloMenuHelper.ChangeMenuWithStandardAnimation("TextMenu");
	}
}
