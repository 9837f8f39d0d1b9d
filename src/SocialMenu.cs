/*
 * Popup offering leaderboard and achievement screens, opened on top of the current menu through
 * the static Show and closed by its close button or the back event. Show registers the menu as
 * active before animating it in; Hide animates it out and then closes it by its object name.
 */
using UnityEngine;

public class SocialMenu : BfSoloMenu
{
	public Button CloseButton;
	public Button LeaderboardButton;
	public Button AchievementsButton;

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		// The three checks are independent, so each released click is tested against every button.
		if(element == CloseButton && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
		{
			Hide();
		}
		if(element == LeaderboardButton && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
		{
			Social.ShowLeaderboardUI();
		}
		if(element == AchievementsButton && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
		{
			BfSoloMenuHelper.ShowAchievementUI();
		}
	}

	public override void OnUncaughtEvent(MenuEvent evt)
	{
		if(evt.Type == MenuEventType.Back)
		{
			Hide();
		}
	}

	public static void Show()
	{
		SocialMenu menu = MainMenuManager.Instance.Menus["SocialMenu"].EventCallback as SocialMenu;
		MainMenuManager.Instance.AddActiveMenu("SocialMenu");
		BfSoloMenuHelper.AnimateShowMenu(menu);
	}

	private void Hide()
	{
		// The menu is closed only after the hide animation completes.
		BfSoloMenuHelper.AnimateHideMenu(this, () => MainMenuManager.Instance.CloseMenu(name));
	}
}
