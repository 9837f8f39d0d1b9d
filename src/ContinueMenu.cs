/*
 * Countdown screen after a lost game. The player can continue by spending a continue credit,
 * buying a continue pack or watching a video ad, or can end the game. Show stores the session, the
 * loss reason and the result callback, then activates and animates the menu. OnLoad fills the
 * texts and restarts the countdown, and Update ticks it. Every exit goes through Finish, which
 * hides and closes the menu and passes ContinueGame or EndGame to the callback; the counting flag
 * pauses the timer during a purchase or an ad.
 */
using System;
using UnityEngine;

public class ContinueMenu : BfSoloMenu
{
	public enum Result
	{
		ContinueGame,
		EndGame
	}

	/// <summary>
	/// Seconds left to decide; starts at the balance's ContinuesDecisionTime and never goes below
	/// 0.
	/// </summary>
	private float timeToEnd;

	private bool counting;

	public tk2dTextMesh TimerText;

	public ProcedurallyAnimatedButton ContinueButton;

	public GameObject ContinueButtonEnglishPart;

	public GameObject ContinueButtonOtherLanguagePart;

	public Button PlayVideoButton;

	public ProcedurallyAnimatedButton CloseButton;

	public ProcedurallyAnimatedButton ContinueButtonBuy;

	public GameObject Progress;

	public tk2dTextMesh ContinuesLeftText;

	public tk2dTextMesh ScoreText;

	public tk2dTextMesh BestScoreText;

	public tk2dTextMesh LevelText;

	public GameObject BestScoreIcon;

	public tk2dTextMesh LooseReasonText;

	private ActionDelegate<Result> onFinish;

	private GameSession session;

	private bool timeOut;

	/// <summary>
	/// Requires a menu named ContinueMenu whose callback is a ContinueMenu. The fields are set
	/// before the menu is activated because OnLoad reads session and timeOut.
	/// </summary>
	public static void Show(GameSession session, bool timeOut, ActionDelegate<Result> onFinish)
	{
		ContinueMenu continueMenu = MainMenuManager.Instance.Menus["ContinueMenu"].EventCallback as ContinueMenu;
		continueMenu.onFinish = onFinish;
		continueMenu.session = session;
		continueMenu.timeOut = timeOut;
		MainMenuManager.Instance.AddActiveMenu("ContinueMenu");
		BfSoloMenuHelper.AnimateShowMenu(continueMenu, null);
	}

	public void Update()
	{
		if (counting)
		{
			timeToEnd -= Time.deltaTime;
			timeToEnd = Mathf.Max(timeToEnd, 0f);
			// Shown as whole seconds rounded up, so 2.3 s left displays 3.
			TimerText.text = Mathf.CeilToInt(timeToEnd).ToString();
			if (timeToEnd <= 0f)
			{
				// Finish clears counting, so a timeout ends the game only once.
				Finish(Result.EndGame);
			}
			// The ring angle shrinks from π at full time to -π at zero, and is 0 halfway through.
			Progress.GetComponent<Renderer>().material.SetFloat("_MaxAngle", 2f * Mathf.PI * timeToEnd / BalanceInterface.Instance.GetBalance().ContinuesDecisionTime - Mathf.PI);
		}
	}

	public override void OnLoad()
	{
		base.OnLoad();
		timeToEnd = BalanceInterface.Instance.GetBalance().ContinuesDecisionTime;
		counting = true;
		BlockInput = false;
		ContinuesLeftText.text = LanguageManager.Instance.Text[24].Replace("[X]", session.GetContinueCount().ToString());
		ScoreText.text = TextHelper.ValueTo3GroupedString(session.GetPoints());
		BestScoreText.text = TextHelper.ValueTo3GroupedString(UserInterface.Instance.TopScore);
		LevelText.text = session.GetMissionNumber().ToString();
		// With a positive credit count the spend button shows; at zero the buy button shows
		// instead.
		ContinueButton.gameObject.SetActive(UserInterface.Instance.Continues > 0);
		ContinueButtonBuy.gameObject.SetActive(UserInterface.Instance.Continues == 0);
		GoogleSkuInfo infoById = InAppBillingAND.Instance.GetInfoById(InAppBillingAND.productIDContinues);
		if (infoById != null)
		{
			ContinueButtonBuy.GetComponent<ShopElement>().PriceText.text = infoById.price;
		}
		BfSoloMenuHelper.InitBestScoreText(BestScoreText, BestScoreIcon);
		SetVideoButton();
		SwrveManager.ReportEvent(SwrveManager.Events.ContinueEnter);
		CloseButton.gameObject.SetActive(false);
		// The close button appears only after 3 s and then pops in with a 0.26 s scale bounce.
		// RetrieveElements is called right after it is activated.
		Scheduler.Instance.AddTask(3f, gameObject, delegate
		{
			CloseButton.gameObject.SetActive(true);
			MenuManager.RetrieveElements();
			Vector3 initScale = CloseButton.transform.localScale;
			BezierIntepolation2D bezier = new BezierIntepolation2D(new Vector2(0f, 1f), new Vector2(0.8f, 1.3f), new Vector2(0.9f, 1.5f), new Vector2(1f, 1f));
			TransformManagerHelper.AnimateFloat(0f, 1f, 0.26f, delegate(float t)
			{
				CloseButton.transform.localScale = bezier.GetValue(t).y * initScale;
			}, null);
		});
		LooseReasonText.text = timeOut ? LanguageManager.Instance.Text[21] : LanguageManager.Instance.Text[22];
		ContinueButtonEnglishPart.SetActive(LanguageManager.Instance.CurrentLanguage == Language.English);
		ContinueButtonOtherLanguagePart.SetActive(LanguageManager.Instance.CurrentLanguage != Language.English);
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		// Both continue buttons share this path; the credit count, not which button was pressed,
		// decides whether a credit is spent or a purchase starts.
		if ((element == ContinueButton || element == ContinueButtonBuy) && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
		{
			// The countdown pauses while a continue is being used or bought.
			counting = false;
			if (UserInterface.Instance.Continues > 0)
			{
				AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.ContinuesUsed, 1);
				SwrveManager.ReportEvent(SwrveManager.Events.ContinueUseCredit);
				UserInterface.Instance.Continues--;
				Finish(Result.ContinueGame);
			}
			else
			{
				SwrveManager.ReportEvent(SwrveManager.Events.ContinueStartPurchase + "." + SwrveManager.GetProductIDForReporting(InAppBillingAND.productIDContinues));
				SwrveManager.ReportStoreStartPurchase("" + InAppBillingAND.productIDContinues, "continue");
				InAppBillingAND.Instance.PurchaseProduct(InAppBillingAND.productIDContinues, string.Empty, delegate(GooglePurchase.GooglePurchaseState status, string token, string signature, string purchaseToken)
				{
					if (status == GooglePurchase.GooglePurchaseState.purchased)
					{
						AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.Purchuase, 1);
						// The pack amount minus one is added because one continue is used right
						// away, so a pack of 5 leaves 4 credits.
						UserInterface.Instance.Continues += BalanceInterface.Instance.GetBalance().ContinuesPack1Amount - 1;
						AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.ContinuesUsed, 1);
						Finish(Result.ContinueGame);
						SwrveManager.ReportEvent(SwrveManager.Events.ContinueCompletePurchase + "." + SwrveManager.GetProductIDForReporting(InAppBillingAND.productIDContinues));
						SwrveManager.ReportStoreCompletePurchase("" + InAppBillingAND.productIDContinues, "continue", signature, token);
					}
					else
					{
						// Any status other than purchased resumes the countdown from where it
						// paused.
						counting = true;
						SwrveManager.ReportEvent(SwrveManager.Events.ContinueCancelPurchase + "." + SwrveManager.GetProductIDForReporting(InAppBillingAND.productIDContinues));
						SwrveManager.ReportStoreCancelPurchase("" + InAppBillingAND.productIDContinues, "continue");
					}
				});
			}
		}
		if (element == PlayVideoButton && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
		{
			SwrveManager.ReportEvent(SwrveManager.Events.ContinueVideoWatch);
			// The ad is shown only when three things hold: the player's video-continue limit is
			// not hit, an ad is already preloaded, and the session's video limit is not reached.
			// Otherwise the click does nothing beyond the report.
			bool isValidCachedAd = !UserInterface.Instance.IsContinuesByVideoAdLimitHit() && FyberAdsPlugin.Instance.IsVideoAdPreloaded() && !session.IsVideoSessionLimitReached();
			if (isValidCachedAd)
			{
				counting = false;
				session.AdSessionCounter++;
				// Music is muted during the ad and restored to its earlier setting whatever the
				// outcome.
				bool musicWasEnabled = SoundManager.Instance.MusicEnabled;
				SoundManager.Instance.MusicEnabled = false;
				FyberAdsPlugin.Instance.ShowLastRequestedVideoAd(delegate (bool isAdFinished)
				{
						SoundManager.Instance.MusicEnabled = musicWasEnabled;
						if (isAdFinished)
				    {
					        AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.ContinuesUsed, 1);
					        UserInterface.Instance.IncContinuesAddedByVideoAdCounter();
					        Finish(Result.ContinueGame);
				        }
				        else
				        {
					        // If the ad was closed early, the video button is re-evaluated, which
					        // may start caching another ad, and the countdown resumes.
					        SwrveManager.ReportEvent(SwrveManager.Events.ContinueVideoClose);
					        SetVideoButton();
					        counting = true;
				        }
				   });
			}
		}
		if (element == CloseButton && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
		{
			Finish(Result.EndGame);
		}
	}

	public override void OnUncaughtEvent(MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Back)
		{
			Finish(Result.EndGame);
		}
	}

	private void SetVideoButton()
	{
		// Hitting a limit turns the button off. A missing ad turns it off until caching succeeds,
		// after which it fades in over 0.5 s.
		if (UserInterface.Instance.IsContinuesByVideoAdLimitHit() || session.IsVideoSessionLimitReached())
		{
			PlayVideoButton.SetState(Button.State.Nonactive);
		}
		else if (!FyberAdsPlugin.Instance.IsVideoAdPreloaded())
		{
			PlayVideoButton.SetState(Button.State.Nonactive);
			BfSoloMenuHelper.CacheVideoAds("continueScreen", delegate(bool success) 
			{
				if (success)
				{
					PlayVideoButton.SetState(Button.State.Normal, false);
				}
			});
		}
		else
		{
			PlayVideoButton.SetState(Button.State.Normal, false);
		}
	}

	/// <summary>
	/// Single exit path: stops the countdown, animates the menu out, closes it by its object name,
	/// then reports the result.
	/// </summary>
	private void Finish(Result result)
	{
		counting = false;
		BlockInput = false;
		BfSoloMenuHelper.AnimateHideMenu(this, delegate
		{
			MainMenuManager.Instance.CloseMenu(name);
			if (onFinish != null)
			{
				onFinish(result);
			}
		});
	}
}
