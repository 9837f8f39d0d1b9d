/*
 * Shows the out-of-lives screen. While counting is true and server time is synchronized, Update
 * reads the time until the next life each frame. It writes that time to the label and a radial
 * progress material, and switches to GameMenu when it reaches zero. OnLoad starts the countdown
 * and fills in scores, the lives price and the video button state. Buying lives or showing a video
 * ad clears counting so the timer cannot change menus mid-flow. Cancelling, or closing the ad
 * early, sets it again. Close and Back return to the main menu.
 */
using LitJson;
using UnityEngine;

public class OutOfLifeMenu : BfSoloMenu
{
	public tk2dTextMesh TimerText;
	public ProcedurallyAnimatedButton ContinueButton;
	public Button PlayVideoButton;
	public ProcedurallyAnimatedButton CloseButton;	
	public GameObject Progress;
	
	public tk2dTextMesh ScoreText;
	public tk2dTextMesh BestScoreText;
	public GameObject BestScoreIcon;	
	
	/// <summary>
	/// Seconds until the next life, never negative once Update has run.
	/// </summary>
	private float timeToEnd;
	/// <summary>
	/// Gates the countdown in Update; cleared on unload and during purchases or video ads.
	/// </summary>
	private bool counting;

	public static void Show()
	{
		MainMenuManager.Instance.AddActiveMenu("OutOfLifeMenu");
	}		
	
	public void Update()
	{		
		// Nothing updates until server time is synchronized, so the label keeps its previous text
		// until then.
		if (counting && ServerScheduler.Instance.IsTimeSynchronized())
		{
			timeToEnd = (float)(UserInterface.Instance.Lifes.GetTimeToRefreshNextLife().TotalSeconds);
			timeToEnd = Mathf.Max(timeToEnd, 0);
			TimerText.text = TextHelper.FormatTime(timeToEnd);
			
			if (timeToEnd <= 0)
			{
				counting = false;
				BfSoloMenuHelper.ChangeMenuWithStandardAnimation("GameMenu");
			}
			
			// Maps the remaining fraction of LivesRegenTime to an angle from -π to π. For example,
			// with a regen time of 600 and 150 seconds left, 2π·0.25 − π = −π/2; a full wait gives
			// π and zero gives −π.
			Progress.GetComponent<Renderer>().material.SetFloat("_MaxAngle", (2 * Mathf.PI * timeToEnd / BalanceInterface.Instance.GetBalance().LivesRegenTime) - Mathf.PI);
		}
	}

	public override void OnLoad()
	{	
		base.OnLoad();
		
		// Seeds the value on load; Update overwrites it each frame once time is synchronized.
		timeToEnd = (float)(UserInterface.Instance.Lifes.GetTimeToRefreshNextLife().TotalSeconds);
		counting = true;
		
		BlockInput = false;
		
		ScoreText.text = TextHelper.ValueTo3GroupedString(UserInterface.Instance.LastScore);
		BestScoreText.text = TextHelper.ValueTo3GroupedString(UserInterface.Instance.TopScore);

		BfSoloMenuHelper.InitBestScoreText(BestScoreText, BestScoreIcon);
		
		// The price is shown only when store info for the lives product is available; otherwise
		// the button keeps its existing text.
		GoogleSkuInfo info = InAppBillingAND.Instance.GetInfoById(InAppBillingAND.productIDLives);
		if (info != null)
		{
			ContinueButton.GetComponent<ShopElement>().PriceText.text = info.price;
		}
		
		SetVideoButton();
	SwrveManager.ReportEvent(SwrveManager.Events.NoLivesEnter);
	}
	
	public override void OnUnload()
	{
		base.OnUnload();
		
		counting = false;
	}
	
	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{		
		// Stops the countdown so it cannot switch to GameMenu during the purchase. A purchase adds
		// LivesPack1Amount lives and starts the game. Any other status is reported as a cancel and
		// resumes the countdown.
		if (element == ContinueButton && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
		{
			counting = false;
			SwrveManager.ReportEvent(SwrveManager.Events.NoLivesStartPurchase + "." + SwrveManager.GetProductIDForReporting(InAppBillingAND.productIDLives));
			SwrveManager.ReportStoreStartPurchase(InAppBillingAND.productIDLives, "no_lives");
			
			InAppBillingAND.Instance.PurchaseProduct(InAppBillingAND.productIDLives, "", 
				delegate(GooglePurchase.GooglePurchaseState status, string token, string signature, string purchaseToken)
				{
					if (status == GooglePurchase.GooglePurchaseState.purchased)
					{
						AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.Purchuase);
						SwrveManager.ReportEvent(SwrveManager.Events.NoLivesCompletePurchase + "." + SwrveManager.GetProductIDForReporting(InAppBillingAND.productIDLives));
						SwrveManager.ReportStoreCompletePurchase(InAppBillingAND.productIDLives, "no_lives", signature, token);
						UserInterface.Instance.Lifes.IncreaseLives(BalanceInterface.Instance.GetBalance().LivesPack1Amount);
						BfSoloMenuHelper.ChangeMenuWithStandardAnimation("GameMenu");
					}
					else
					{
						SwrveManager.ReportEvent(SwrveManager.Events.NoLivesCancelPurchase + "." + SwrveManager.GetProductIDForReporting(InAppBillingAND.productIDLives));
						SwrveManager.ReportStoreCancelPurchase(InAppBillingAND.productIDLives, "no_lives");
						counting = true;
					}
				}
			);
		}
		
		if (element == PlayVideoButton && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
		{
			SwrveManager.ReportEvent(SwrveManager.Events.NoLivesVideoWatch);
			// The ad plays only if the video-life limit is not hit and an ad is preloaded;
			// otherwise the click only reports the watch event.
			bool isValidCachedAd = !UserInterface.Instance.IsLifeByVideoAdLimitHit() && FyberAdsPlugin.Instance.IsVideoAdPreloaded();
			if (isValidCachedAd)
			{
				counting = false;
				
				// Music is muted during the ad and afterwards restored to its previous state, not
				// forced on.
				bool musicWasEnabled = SoundManager.Instance.MusicEnabled;
				SoundManager.Instance.MusicEnabled = false;
				
				FyberAdsPlugin.Instance.ShowLastRequestedVideoAd(
					delegate(bool adFinished) {
						SoundManager.Instance.MusicEnabled = musicWasEnabled;
						
						if (adFinished)
						{
							// A finished ad increments the video-life counter and opens GameMenu;
							// no lives are added directly here.
							UserInterface.Instance.IncLifesAddedByVideoAdCounter();
							BfSoloMenuHelper.ChangeMenuWithStandardAnimation("GameMenu");
						}
						else
						{
							SwrveManager.ReportEvent(SwrveManager.Events.NoLivesVideoClose);
							
							SetVideoButton();
							counting = true;
						}
					});
			}
		}
		
		if (element == CloseButton && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
		{
			SwrveManager.ReportEvent(SwrveManager.Events.NoLivesExit);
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
	
	private void SetVideoButton()
	{
		// Disables the video button when the limit is hit or no ad is preloaded. In the second
		// case it starts caching an ad and re-enables the button only if caching succeeds; a
		// failure leaves it disabled.
		if (UserInterface.Instance.IsLifeByVideoAdLimitHit())
		{
			PlayVideoButton.SetState(Button.State.Nonactive, true);
		}
		else if (!FyberAdsPlugin.Instance.IsVideoAdPreloaded())
		{
			PlayVideoButton.SetState(Button.State.Nonactive, true);
			BfSoloMenuHelper.CacheVideoAds("noLivesScreen", delegate(bool success)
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
}
