/*
 * A modal yes/no dialog that reuses one registered menu instance. Show stores the texts and the
 * callback on that instance, then opens and animates it, and OnLoad lays out the text. A click on
 * either button, or Back (treated as No), animates the dialog out and closes it, then invokes the
 * callback with the chosen button.
 */
using UnityEngine;

public class BfSoloDialogWindow : BfSoloMenu {

	public enum DialogButton {
		Yes, No
	};
	
	private string text1;
	private string text2;

	private ActionDelegate<DialogButton> onClick;
	
	public GameObject Background;
	
	public Button YesButton;
	public Button NoButton;
	
	public tk2dTextMesh Text1;
	public tk2dTextMesh Text2;
	public tk2dTextMesh CenterText;
	
	public override void OnLoad ()
	{
		base.OnLoad ();
		// When both texts are set they go on two separate lines; otherwise only text1 shows,
		// centered. The wrap width is 70% of the background width.
		if(text1 != null && text2 != null) {
			Text1.gameObject.SetActive(true);
			Text1.text = text1;
			TextHelper.WrapLines(Text1, 0.7f * PositionHelper.GetSize(Background.gameObject).x, 25, 0.25f);
			Text2.gameObject.SetActive(true);
			Text2.text = text2;
			TextHelper.WrapLines(Text2, 0.7f * PositionHelper.GetSize(Background.gameObject).x, 25, 0.25f);
			CenterText.gameObject.SetActive(false);
		} else {
			Text1.gameObject.SetActive(false);
			Text2.gameObject.SetActive(false);
			CenterText.gameObject.SetActive(true);
			CenterText.text = text1;
			TextHelper.WrapLines(CenterText, 0.7f * PositionHelper.GetSize(Background.gameObject).x, 25, 0.25f);
		}
	}
	
	public override void OnMenuEvent (MenuElement element, MenuEvent evt)
	{
		// Acts on the button's release, not its press.
		if(element == YesButton && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED) {
			Hide(DialogButton.Yes);
		}
		if(element == NoButton && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED) {
			Hide(DialogButton.No);
		}
	}
	
	public override void OnUncaughtEvent (MenuEvent evt)
	{
		if(evt.Type == MenuEventType.Back) {
			Hide(DialogButton.No);
		}
	}

	public static void Show(string text1, string text2, ActionDelegate<DialogButton> onClick) {
		// The menu is looked up by its registered name. Its fields must be set before
		// AddActiveMenu loads it, because OnLoad reads them.
		var menu = MainMenuManager.Instance.Menus["BfSoloDialogWindow"].EventCallback as BfSoloDialogWindow;
		menu.text1 = text1;
		menu.text2 = text2;
		menu.onClick = onClick;
		MainMenuManager.Instance.AddActiveMenu("BfSoloDialogWindow");
		BfSoloMenuHelper.AnimateShowMenu(menu, null);
	}

	private void Hide(DialogButton button) {
		// The callback runs only after the hide animation and the close.
		BfSoloMenuHelper.AnimateHideMenu(this, delegate {
			MainMenuManager.Instance.CloseMenu(name);
			if(onClick != null) {
				onClick(button);
			}
		});
	}
}
