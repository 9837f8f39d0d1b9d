/*
 * Shared menu plumbing: camera zoom, menu show and hide animations, scroll arrows, centering of
 * the best-score row, social screens and video-ad caching. Menu changes go through
 * ChangeMenuWithStandardAnimation. It runs AnimateHideMenu on the top menu, switches the active
 * menu, then runs AnimateShowMenu on the target. Both animations show the loading overlay keyed by
 * the shared lockObject. Each finishes only when a Lock is released by two parties: the menu's own
 * show or hide animation, and the transform group started here. CacheVideoAds keeps static state
 * so that overlapping requests share one ad request.
 */
using System;
using UnityEngine;

public class BfSoloMenuHelper
{
	/// <summary>
	/// Zooms the game camera in and back out. Field of view goes from 53 to 45 in 0.3 s,
	/// onInFinished runs at the narrowest point, then it returns to 53 in 0.6 s before onFinished
	/// runs. Either callback may be null.
	/// </summary>
	public static void AnimateChangeMenu(ActionDelegate onInFinished, ActionDelegate onFinished)
	{
		TransformManagerHelper.AnimateFloat(53f, 45f, 0.3f, 
			new ST.UnitFunction(delegate(float t) {
			// Ease-in curve with a slow start and a fast end: at t = 0.5 it gives 0.25.
			return t * t;
		}),
			new ActionDelegate<float>(delegate(float t) {
			GameMenu.Instance.GameCamera.fieldOfView = t;
		}),
			() => {
			if (onInFinished != null)
				onInFinished();
			
			// The second leg starts only from the first leg's completion callback, so the two
			// never overlap.
			TransformManagerHelper.AnimateFloat(45f, 53f, 0.6f, 
		new ST.UnitFunction(delegate(float t) {
				// Ease-out, the mirror of the first curve: at t = 0.5 it gives 0.75, and its slope
				// reaches zero at t = 1, so the zoom settles gently at 53.
				return - t * t + 2f * t;
			}),
				new ActionDelegate<float>(delegate(float t) {
				GameMenu.Instance.GameCamera.fieldOfView = t;
			}),
				delegate() {

				if (onFinished != null)
					onFinished();
				});
		});
	}
	

	
    /// <summary>
    /// Writes the top score with grouped digits. It then moves the icon and text together so that
    /// the midpoint between the icon's left edge and the text's right edge sits at the menu
    /// camera's horizontal center.
    /// </summary>
    public static void InitBestScoreText(tk2dTextMesh bestScoreText, GameObject bestScoreIcon)
    {
        bestScoreText.text = TextHelper.ValueTo3GroupedString(UserInterface.Instance.TopScore);
        // Commit is called before measuring so that the text's right edge reflects the width of
        // the new string.
        bestScoreText.Commit();
        float groupCenterX = Mathf.Lerp(PositionHelper.GetPosition(bestScoreIcon, PositionHelper.Left).x, PositionHelper.GetPosition(bestScoreText.gameObject, PositionHelper.Right).x, 0.5f);
        float screenCenterX = PositionHelper.GetPosition(MainMenuManager.Instance.MenuCamera, PositionHelper.Center).x;
        // Example: an icon left edge at -2 and a text right edge at 1 give a group center of -0.5;
        // with the camera center at 0, both objects move 0.5 to the right.
        Vector3 shift= (screenCenterX - groupCenterX) * Vector3.right;
        bestScoreText.transform.position += shift;
        bestScoreIcon.transform.position += shift;
    }
    
    /// <summary>
    /// Scrolls the table while an arrow is held, and keeps each arrow visible only while there is
    /// more content in its direction.
    /// </summary>
    public static void ProcessSwipeWithButtons(DynamicTable table, Button topArrow, Button bottomArrow, MenuElement element, MenuEvent evt)
    {
        if (element != null && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_HELD)
        {
            // Scroll speed in table units per second; multiplying by Time.deltaTime makes it
            // frame-rate independent, so one second of holding moves 3 units.
            float speed = 3f;
            // Hidden arrows are ignored, so a held event from an arrow that is not shown does not
            // scroll.
            if (element.gameObject.activeSelf)
            {
                if (element == topArrow)
                {
                    // The top arrow lowers Position.y toward 0, and the bottom arrow raises it
                    // toward MaxPosition.y.
                    table.Position -= new Vector2(0f, speed * Time.deltaTime);
                }
                else if (element == bottomArrow)
                {
                    table.Position += new Vector2(0f, speed * Time.deltaTime);
                }
            }
        }
        // Visibility before the update is captured so that arrows which have just been turned on
        // can be detected.
        bool topWasActive = topArrow.gameObject.activeSelf;
        bool bottomWasActive = bottomArrow.gameObject.activeSelf;
        // At Position.y 0 only the bottom arrow shows, at MaxPosition.y only the top one, and in
        // between both; if MaxPosition.y is 0, neither shows.
        bool showTop = table.Position.y > 0f;
        bool showBottom = table.Position.y < table.MaxPosition.y;
        topArrow.gameObject.SetActive(showTop);
        bottomArrow.gameObject.SetActive(showBottom);
        // The menu manager re-collects its elements only when an arrow switches from hidden to
        // shown; hiding an arrow does not trigger a refresh.
        if (!topWasActive && showTop || !bottomWasActive && showBottom)
        {
            table.MenuManager.RetrieveElements();
        }
    }
    
    /// <summary>
    /// Plays the hide animation and calls onFinish only after both the menu's own AnimateHide
    /// callback and the transform group here have completed.
    /// </summary>
    public static void AnimateHideMenu(BfSoloMenu menu, ActionDelegate onFinish)
    {
		// The loading overlay keyed by lockObject stays up until the unlock callback below hides
		// it, covering the whole animation.
		Loading.Instance.Show(lockObject, 0, null);
        // The lock has two keys: menu, released by AnimateHide, and menu.gameObject, released when
        // the transform group finishes. The unlock callback set below waits on both, in either
        // order.
        Lock animationLock = new Lock();
        animationLock.Block(menu);
        animationLock.Block(menu.gameObject);
        menu.NotifyHideAnimationStarted();
        menu.AnimateHide(delegate
        {
            animationLock.Release(menu);
        });
        float time = 0.5f;
        TransformManager.Instance.StartGroup();
        // Original local positions are stored so they can be restored after the animation, which
        // leaves the menu laid out normally for its next show.
        Vector3[] floatingPosition = new Vector3[menu.FloatingObjects.Length];
        for (int i = 0; i < menu.FloatingObjects.Length; i++)
        {
            if (menu.FloatingObjects[i] != null)
            {
                GameObject floatingObject = menu.FloatingObjects[i];
                floatingPosition[i] = floatingObject.transform.localPosition;
                Vector3 localPosition = floatingObject.transform.localPosition;
                Vector3 position = menu.transform.position;
                // Objects fly outward 2 units, or 6 when wider than 35% of the camera. With a
                // camera 10 units wide, an object 4 units wide exceeds 3.5 and gets 6.
                float distance = 2f;
                float objectWidth = PositionHelper.GetSize(floatingObject).x;
                float cameraWidth = PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x;
                if (objectWidth > 0.35f * cameraWidth)
                {
                    distance = 6f;
                }
                Vector3 offset = Vector3.zero;
                // The side is chosen by comparing the object's local x with the menu's world x;
                // objects on the right fly right and all others fly left.
                if (localPosition.x > position.x)
                {
                    offset = distance * Vector3.right;
                }
                else
                {
                    offset = distance * Vector3.left;
                }
                // The second control point dips below zero (y -0.1 at x 0.2), so the object pulls
                // back slightly before accelerating away.
                BezierIntepolation2D bezier = new BezierIntepolation2D(new Vector2(0f, 0f), new Vector2(0.2f, -0.1f), new Vector2(0.5f, 0.5f), new Vector2(1f, 1f));
                // The move takes 0.3 × 0.5 = 0.15 s and heads toward the stored position plus the
                // offset.
                ST.LinearPositionTransformParam param = new ST.LinearPositionTransformParam(floatingPosition[i] + offset, 0.3f * time, true, delegate(float t)
                {
                    return bezier.GetValue(t).y;
                });
                TransformManager.Instance.AddTransform(floatingObject, new ITransform[]	{	param	});
            }
        }
        // The frame part springs down to zero scale over 0.7 × 0.5 = 0.35 s.
        ST.SpringScaleTransform paramTransform = new ST.SpringScaleTransform(Vector3.zero, 0.7f * time, 1.2f * Vector3.one, 0.3f, false);
        TransformManager.Instance.AddTransform(menu.FramePart, new ITransform[]	{	paramTransform	});
        TransformManager.Instance.FinishGroup(delegate
        {
            // Scale and positions are reset once the menu is hidden, because AnimateShowMenu later
            // reads these local positions and this scale as its targets.
            menu.FramePart.transform.localScale = Vector3.one;
            for (int j = 0; j < menu.FloatingObjects.Length; j++)
            {
                if (menu.FloatingObjects[j] != null)
                {
                    menu.FloatingObjects[j].transform.localPosition = floatingPosition[j];
                }
            }
            animationLock.Release(menu.gameObject);
        });
        // Runs once both keys are released: reports the end of the hide, removes the loading
        // overlay, then calls onFinish, which may be null.
        animationLock.SetOnUnlock(true, delegate
        {
            menu.NotifyHideAnimationFinished();
			Loading.Instance.Hide(lockObject);
            if (onFinish != null)
            {
                onFinish();
            }
        });
    }

	/// <summary>
	/// Mirror of AnimateHideMenu on a 0.9 s time base. Floating objects slide in from outside,
	/// frame objects pop one after another, and the frame part springs up from zero. onFinish runs
	/// once both the menu's AnimateShow and the transform group have finished.
	/// </summary>
	public static void AnimateShowMenu(BfSoloMenu menu, ActionDelegate onFinish = null)
    {
		Loading.Instance.Show(lockObject, 0, null);
        Lock animationLock = new Lock();
        animationLock.Block(menu);
        animationLock.Block(menu.gameObject);
        menu.NotifyShowAnimationStarted();
        menu.AnimateShow(delegate
        {
            animationLock.Release(menu);
        });
        float time = 0.9f;
        TransformManager.Instance.StartGroup();
        for (int i = 0; i < menu.FloatingObjects.Length; i++)
        {
            if (menu.FloatingObjects[i] != null)
            {
                GameObject floatingObject = menu.FloatingObjects[i];
                // The current local position is the target; the object is first pushed 1.5 units
                // outward and then animated back to it.
                Vector3 localPosition = floatingObject.transform.localPosition;
                Vector3 position = menu.transform.position;
                float distance = 1.5f;
                Vector3 offset = Vector3.zero;
                if (localPosition.x > position.x)
                {
                    offset = distance * Vector3.right;
                }
                else
                {
                    offset = distance * Vector3.left;
                }
                floatingObject.transform.position += offset;
                // The second control point at y 5 makes the curve overshoot past 1, so the object
                // slides past its spot and settles back over 0.3 × 0.9 = 0.27 s.
                BezierIntepolation2D bezier = new BezierIntepolation2D(new Vector2(0f, 0f), new Vector2(0.5f, 5f), new Vector2(0.9f, 1.05f), new Vector2(1f, 1f));
                ST.LinearPositionTransformParam param = new ST.LinearPositionTransformParam(localPosition, 0.3f * time, true, delegate(float t)
                {
                    return bezier.GetValue(t).y;
                });
                TransformManager.Instance.AddTransform(floatingObject, new ITransform[]	{	param	});
            }
        }
        for (int j = 0; j < menu.FrameObjects.Length; j++)
        {
            if (menu.FrameObjects[j] != null)
            {
                Vector3 initScale = menu.FrameObjects[j].transform.localScale;
                GameObject obj = menu.FrameObjects[j];
                float frameY = menu.FrameObjects[j].transform.position.y;
                float menuY = menu.transform.position.y;
                float heightAboveMenu = frameY - menuY;
                // The delay depends on height relative to the menu. A frame object 2 units above
                // starts after 0.07 - 0.04 = 0.03 s and one 1 unit below after 0.09 s, so higher
                // objects pop first.
                float extraDelay = -0.02f * heightAboveMenu;
                ST.Wait wait = new ST.Wait(0.07f + extraDelay);
                // The scale curve starts and ends at 1 and peaks near 1.3, giving a 0.27 s bounce
                // relative to the object's own initial scale.
                BezierIntepolation2D bezier = new BezierIntepolation2D(new Vector2(0f, 1f), new Vector2(0.3f, 1.3f), new Vector2(0.6f, 1.3f), new Vector2(1f, 1f));
                ITransform bounce = TransformManagerHelper.CreateAnimateFloat(0f, 1f, 0.3f * time, delegate(float t)
                {
                    obj.transform.localScale = bezier.GetValue(t).y * initScale;
                });
                // Wait and bounce are passed in that order for the same object, so the bounce
                // follows the delay.
                TransformManager.Instance.AddTransform(menu.FrameObjects[j], new ITransform[]	{	wait, bounce	});
            }
        }
        // The frame part is forced to zero scale before springing to one over 0.33 × 0.9 ≈ 0.3 s,
        // so it always grows from nothing.
        menu.FramePart.transform.localScale = Vector3.zero;
        ST.SpringScaleTransform paramTransform = new ST.SpringScaleTransform(Vector3.one, 0.33f * time, 1.05f * Vector3.one, 0.9f, false);
        TransformManager.Instance.AddTransform(menu.FramePart, new ITransform[]	{	paramTransform	});
        TransformManager.Instance.FinishGroup(delegate
        {
            animationLock.Release(menu.gameObject);
        });
        animationLock.SetOnUnlock(true, delegate
        {
            menu.NotifyShowAnimationFinished();
			Loading.Instance.Hide(lockObject);
            if (onFinish != null)
            {
                onFinish();
            }
        });
    }
    
    /// <summary>
    /// Hides the current top menu if it is a BfSoloMenu, then runs afterHide, activates targetMenu,
    /// and animates it in when it is a BfSoloMenu. A menu of another type on either side skips that
    /// side's animation.
    /// </summary>
    public static void ChangeMenuWithStandardAnimation(string targetMenu, ActionDelegate onFinish = null, ActionDelegate afterHide = null)
    {
        ActionDelegate action = delegate()
        {
            if (afterHide != null)
            {
                afterHide();
            }
            BfSoloMenu bfSoloMenu = null;
            // The target is looked up before SetActiveMenu. An unknown name leaves bfSoloMenu
            // null, so onFinish runs at once without a show animation.
            if (MainMenuManager.Instance.Menus.ContainsKey(targetMenu))
            {
                bfSoloMenu = (MainMenuManager.Instance.Menus[targetMenu].EventCallback as BfSoloMenu);
            }
            MainMenuManager.Instance.SetActiveMenu(targetMenu);
            if (bfSoloMenu == null)
            {
                if (onFinish != null)
                {
                    onFinish();
                }
            }
            else
            {
                BfSoloMenuHelper.AnimateShowMenu(bfSoloMenu, onFinish);
            }
        };
        BfSoloMenu topMenu = MainMenuManager.Instance.TopMenu.EventCallback as BfSoloMenu;
        if (topMenu == null)
        {
            action();
        }
        else
        {
            BfSoloMenuHelper.AnimateHideMenu(topMenu, action);
        }
    }

	/// <summary>
	/// Tells every active menu that is a BfSoloMenu that remote data changed; other menu types in
	/// the active list are skipped.
	/// </summary>
	public static void NotifyRemoteDataChanged()
	{
		for (int i = 0; i < MainMenuManager.Instance.ActiveMenusCount; i++)
		{
			BfSoloMenu bfSoloMenu = MainMenuManager.Instance.GetMenuFromActiveMenusList(i).EventCallback as BfSoloMenu;
			if (bfSoloMenu != null)
			{
				bfSoloMenu.OnRemoteDataChanged();
			}
		}
	}

	/// <summary>
	/// Plays a 0.26 s press effect: the scale bulges to about maxSize and back, the button tilts
	/// and returns, and it shakes along x and y. The button takes no input until the group's finish
	/// callback runs.
	/// </summary>
	public static void Jump(ProcedurallyAnimatedButton button, float maxSize, float shakePower, float angle, ActionDelegate onFinish = null)
	{
        button.ResponseForEvents = false;
        TransformManager.Instance.StartGroup();
        Vector3 initScale = button.transform.localScale;
        BezierIntepolation2D scaleBezier = new BezierIntepolation2D(new Vector2(0f, 1f), new Vector2(0.3f, maxSize), new Vector2(0.6f, maxSize), new Vector2(1f, 1f));
        TransformManagerHelper.AnimateFloat(0f, 1f, 0.26f, delegate(float t)
        {
            button.transform.localScale = scaleBezier.GetValue(t).y * initScale;
        }, null);
        // Tilt size is random between half of angle and angle, with a random sign. For angle 10 it
        // lies between 5 and 10 degrees, leaning either way.
        float tilt = UnityEngine.Random.Range(0.5f * angle, angle);
        if (UnityEngine.Random.value > 0.5f)
        {
            tilt *= -1f;
        }
        // The rotation curve starts and ends at 0, so the button ends upright.
        BezierIntepolation2D rotationBezier = new BezierIntepolation2D(new Vector2(0f, 0f), new Vector2(0.3f, tilt), new Vector2(0.6f, tilt), new Vector2(1f, 0f));
        TransformManagerHelper.AnimateFloat(0f, 1f, 0.26f, delegate(float t)
        {
            button.transform.localRotation = Quaternion.Euler(0f, 0f, rotationBezier.GetValue(t).y);
        }, null);
        ST.ShakeTransform param = new ST.ShakeTransform(shakePower, 0.26f, new Vector3[]
        {
            Vector3.right,
            Vector3.up
        });
		TransformManager.Instance.AddTransform(button.gameObject, new ITransform[]	{	param	});
        TransformManager.Instance.FinishGroup(delegate
        {
            button.ResponseForEvents = true;
            if (onFinish != null)
            {	
                onFinish();
            }
        });
	}

	/// <summary>
	/// Shows the social screen, signing in first when needed; if sign-in fails, nothing is shown.
	/// </summary>
	public static void ShowSocialUI()
	{
		if (Social.localUser.authenticated)
		{
			SocialMenu.Show();
		}
		else
		{
			Social.localUser.Authenticate(delegate(bool success) {
				if (success)
				{
					SocialMenu.Show();
				}
			});
		}
	}

	/// <summary>
	/// Same pattern for achievements, routed through BfSoloSocial.
	/// </summary>
	public static void ShowAchievementUI()
	{
		if (BfSoloSocial.IsAuthenticated())
		{
			BfSoloSocial.ShowAchievements();
		}
		else
		{
			BfSoloSocial.Authenticate(delegate(bool success) {
				if (success)
				{
					BfSoloSocial.ShowAchievements();
				}
			});
		}
	}

	/// <summary>
	/// Leaderboards follow the same pattern; a failed sign-in shows nothing.
	/// </summary>
	public static void ShowLeaderboardUI()
	{
		if (BfSoloSocial.IsAuthenticated())
		{
			Social.ShowLeaderboardUI();
		}
		else
		{
			BfSoloSocial.Authenticate(delegate(bool success) {
				if (success)
				{
					Social.ShowLeaderboardUI();
				}
			});
		}
	}

	public static string GetSocialID()
	{
		return GooglePlayGames.PlayGamesPlatform.Instance.GetUserId();
	}

	/// <summary>
	/// Shared key passed to Loading.Show and Loading.Hide by both the show and hide animations.
	/// </summary>
	private static object lockObject = new object();
	/// <summary>
	/// True while a video-ad request is outstanding; further calls only queue their callbacks.
	/// </summary>
	static private bool isDuringCachingVideoAds = false;
	static ActionDelegate<bool> onVideoAdCached = null;
	/// <summary>
	/// Requests a video ad for placement and collects every caller's onCached into one multicast
	/// delegate; no new request is made while one is in flight. Example: two calls before the first
	/// completes send one request, and both callbacks receive the same result.
	/// </summary>
	public static void CacheVideoAds(string placement, ActionDelegate<bool> onCached=null)
	{
		if (onCached != null)
		{
			if (onVideoAdCached == null)
				onVideoAdCached = onCached;
			else
				onVideoAdCached += onCached;
		}
		if (isDuringCachingVideoAds)
			return;
		isDuringCachingVideoAds = true;
		FyberAdsPlugin.Instance.RequestVideoAd(placement, delegate(bool success) {
			isDuringCachingVideoAds = false;
			// Callbacks are taken and cleared before they run, so a callback that calls
			// CacheVideoAds again starts a fresh request with its own callback list.
			var callbacks = onVideoAdCached;
			onVideoAdCached = null;
			if (callbacks != null)
				callbacks(success);
		});
	}

	/// <summary>
	/// Goes to the main menu unless DailyRewardMenu.TryShow reports that it showed the daily reward
	/// instead.
	/// </summary>
	public static void MoveToMainMenu()
	{
        if (!DailyRewardMenu.TryShow(null))
        {
            BfSoloMenuHelper.ChangeMenuWithStandardAnimation("MainMenu", null, null);
        }
	}
}

/// <summary>
/// Thin wrapper over Unity's Social API for sign-in, sign-in status, achievements and progress
/// reports.
/// </summary>
public static class BfSoloSocial
{
	public static void Authenticate(System.Action<bool> onAuthenticate)
	{
		Social.localUser.Authenticate(onAuthenticate);
	}

	public static bool IsAuthenticated()
	{
		return Social.localUser.authenticated;
	}

	public static void ShowAchievements()
	{
		Social.ShowAchievementsUI();
	}

	/// <summary>
	/// Passes value as the achievement progress, with no completion callback.
	/// </summary>
	public static void ReportProgress(int value, string id)
	{
		Social.ReportProgress(id, value, null);
	}

	static System.Action<bool> onAuthenticate = null;
	static private void OnAuthentication(string status)
	{
		KTGameCenter.SharedCenter().GCUserAuthenticated -= OnAuthentication;
		if (onAuthenticate != null)
			onAuthenticate(KTGameCenter.SharedCenter().IsGameCenterAuthenticated());
	}
}
