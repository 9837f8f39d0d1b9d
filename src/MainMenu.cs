/*
 * Runs the game's main menu. Initialize captures button colours, starts music and sign-in, and on
 * success pulls the player's leaderboard score. It also starts the ads and analytics helpers and
 * counts startups. OnLoad runs when the menu is loaded: it refreshes the best-score label, queues
 * the startup ad, may open the tutorial and, on the first load only, waits for server time before
 * offering the daily reward. OnMenuEvent sends each released button to its menu, dialog or toggle.
 * The sound toggle is stored in UserInterface.Instance.SoundEnabled and UpdateSoundSettings copies
 * it to the icons and SoundManager. The static methods schedule local push notifications, each
 * cancelling any earlier one with the same key before scheduling.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class MainMenu : BfSoloMenu
{
	private const string RETENTION_PUSH_X_DAYS_KEY = "RETENTION_PUSH_[X]_DAYS_KEY";
	private const string RETENTION_PUSH_X_DAYS_VALUE = "RETENTION_PUSH_[X]_DAYS_VALUE";
	private const string LIVES_PUSH_KEY = "LIVES_PUSH_KEY";
	private const string LIVES_PUSH_VALUE = "LIVES_PUSH_VALUE";
	
	/// <summary>
	/// Holds two named colour snapshots of every object under Buttons: "visible" as captured, and
	/// "invisible" with the same colours at zero alpha.
	/// </summary>
	private ValueSaver<Color> buttonColors;
	
	public GameObject Buttons;
	public ProcedurallyAnimatedButton PlayButton;
	public ProcedurallyAnimatedButton RankingButton;
	public ProcedurallyAnimatedButton ShopButton;
	public ProcedurallyAnimatedButton SoundButton;	
	public GameObject SoundEnabledIcon;
	public GameObject SoundDisabledIcon;	
	public ProcedurallyAnimatedButton CreditsButton;
	public ProcedurallyAnimatedButton InstructionsButton;
	public tk2dTextMesh BestScoreText;
	public GameObject BestScoreIcon;
	public ProcedurallyAnimatedButton LogoButton;
	
	public void Start()
	{
		InAppBillingAND.Instance.Init();
		
		// Music start is deferred to frame 1 through the Scheduler, and the volume is changed
		// before PlayMusic is called.
		Scheduler.Instance.AddTaskAtFrame(1, delegate
		{
			SoundManager.Instance.ChangeVolume("sfx_background", 0.6f, 0);
			SoundManager.Instance.PlayMusic("sfx_background", 1, 3);
		});		
	}
	
	public override void Initialize()
	{
		base.Initialize();
		
		buttonColors = new ValueSaver<Color>(ColorHelper.GetColor, ColorHelper.SetColor);
				
		buttonColors.SaveRecursively("visible", Buttons);
		// Color is a struct, so setting alpha inside the callback changes only the returned copy;
		// the "visible" snapshot keeps its original alpha.
		buttonColors.TransformAllValuesToOtherState("visible", "invisible", delegate (GameObject o, Color c) { c.a = 0; return c; });
		
		// Try to play
		SoundManager.Instance.PlayMusic("sfx_background", 1, 3);
		
		// Setup authentication
		GoogleServicesHelper.Initialize();
		
		// On successful sign-in, loads the best-score leaderboard and looks for the entry whose
		// userID matches the current social ID; Array.Find returns null when there is none. The
		// remote value can only raise TopScore, never lower it. For example, a local 1200 and a
		// remote 1500 gives TopScore 1500 followed by NotifyRemoteDataChanged, while a remote 900
		// changes nothing. score.value is cast to int.
		BfSoloSocial.Authenticate(
			delegate(bool success)
			{	
				Debug.LogError("SUCCESS: " + success);
				
				if (success)
				{
					Social.LoadScores(BfSoloLeaderboard.BestScoreID, 
						delegate(IScore[] scores)
						{
							string userId = BfSoloMenuHelper.GetSocialID();
							IScore score = Array.Find(scores, delegate(IScore s) { return s.userID == userId; });
							if (score != null && score.value > UserInterface.Instance.TopScore)
							{
								UserInterface.Instance.TopScore = (int)score.value;
								BfSoloMenuHelper.NotifyRemoteDataChanged();
							}
						}
					);
				}		
			}
		);		
		
		FyberAdsPlugin.Instance.Init();
		// Incremented on every call of Initialize.
		UserInterface.Instance.StartupCount += 1;
		SwrveManager.PostprocessBalance();
		SwrveManager.UpdateUserProperties();


		// Applies the stored sound flag to the icons and SoundManager before the menu is shown.
		UpdateSoundSettings();

		AchievementManager.Instance.Preload();
	}

	/// <summary>
	/// Makes the Credits button's gap to the left screen edge equal to its gap to the bottom edge,
	/// and moves the Sound button the same distance the other way. For example, a bottom gap of 1.0
	/// and a side gap of 0.6 gives diff 0.4, so Credits moves 0.4 right and Sound 0.4 left. A
	/// second call with the same camera finds diff 0 and moves nothing. firstTime is ignored.
	/// </summary>
	public override void FitToResolution(bool firstTime)
	{
		float distY = Mathf.Abs(CreditsButton.transform.position.y - PositionHelper.GetPosition(MenuCamera, PositionHelper.Bottom).y);
		float distX = Mathf.Abs(CreditsButton.transform.position.x - PositionHelper.GetPosition(MenuCamera, PositionHelper.Left).x);
		float diff = distY - distX;
		
		CreditsButton.transform.position += diff * Vector3.right;
		SoundButton.transform.position += diff * Vector3.left;
	}

	
	public override void OnLoad()
	{	
		base.OnLoad();	
		BfSoloMenuHelper.InitBestScoreText(BestScoreText, BestScoreIcon);
		
		// The placement view is counted before the ad task is queued under the "MainMenuAd" key
		// with a delay of 0.
		AdsManager.Instance.IncrementPlacementView(AdsManager.Placement.Startup);
		ServerScheduler.Instance.AddTask("MainMenuAd", 0, delegate { AdsManager.Instance.ShowAd(AdsManager.Placement.Startup); });
		
		// Opens the tutorial on top of this menu while LastTutorialPage is below 8.
		if (UserInterface.Instance.LastTutorialPage < 8)
		{
			MainMenuManager.Instance.AddActiveMenu("TutorialMenu");
		}
		
		// The stored list is only logged. A missing key returns an empty string, which Split turns
		// into a one-element array holding an empty string.
		string usedIDs = PlayerPrefs.GetString("ulids");
		string[] usedIDsList = usedIDs.Split(',');
		
		int testID = 771+300;
		
		Debug.Log("usedIDs " + usedIDs );
		Debug.Log("usedIDsList l = " + usedIDsList.Length + " id useddfdfdsfdsfsddfs ?" +  usedIDsList.Contains (testID.ToString()));


		// On the first load only, waits a frame and then for server time sync. The daily reward
		// opens only if this menu is still on top and not animating. AfterShowAnimation runs the
		// same check after each show animation.
		if (MenuManager.OnLoadedCounter == 1 )
		{
			Scheduler.Instance.AddTaskAtFrame(0,delegate
                                              {
				ServerScheduler.Instance.OnSynchronize(delegate
				                                       {
					if (MenuManager.IsTopMenu && !IsDuringAnimation)
					{
						DailyRewardMenu.TryShow();
					}
				});	
			});
		}

		PushNotificationManager.Instance.Init();
	}
	
	public override void OnUnload()
	{
		base.OnUnload();
	}
	
	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{		
		// Only click-release events from ProcedurallyAnimatedButton are handled; every other event
		// is ignored.
		if (element is ProcedurallyAnimatedButton && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
		{
			if (element == PlayButton)
			{
				// Zero lives sends the player to OutOfLifeMenu with an analytics event instead of
				// starting the game.
				if (UserInterface.Instance.Lifes.GetLifes() > 0)
				{
					BfSoloMenuHelper.ChangeMenuWithStandardAnimation("GameMenu");
				}
				else
				{	
					SwrveManager.ReportEvent(SwrveManager.Events.MenuPlayOutOfLives);
					BfSoloMenuHelper.ChangeMenuWithStandardAnimation("OutOfLifeMenu"); //show other menu
				}
			}
			else if (element == RankingButton)
			{
				SwrveManager.ReportEvent(SwrveManager.Events.MenuLeaderboard);
				BfSoloMenuHelper.ShowSocialUI();
			}
			else if (element == ShopButton)
			{	
				BfSoloMenuHelper.ChangeMenuWithStandardAnimation("ShopMenu");
			}
			else if (element == CreditsButton)
			{
				TextMenu.Show(LanguageManager.Instance.Text[0], TextMenu.TopIcon.Credits);
				SwrveManager.ReportEvent(SwrveManager.Events.MenuInfo);
				AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.CreditsWatched);
			}
			else if (element == InstructionsButton)
			{
				TextMenu.Show(LanguageManager.Instance.Text[57], TextMenu.TopIcon.Info);
				SwrveManager.ReportEvent(SwrveManager.Events.MenuHelp);
				AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.InstructionRead);
			}
			else if (element == LogoButton)
			{
				AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.TitleTapped);
			}
			else if (element == SoundButton)
			{
				// Flips the stored flag, then UpdateSoundSettings applies it to both sound effects
				// and music.
				UserInterface.Instance.SoundEnabled = !UserInterface.Instance.SoundEnabled;
				UpdateSoundSettings();
			}
		}
	}
	
	public override void OnUncaughtEvent(MenuEvent evt)
	{
		// A Back event that no element handled asks for confirmation; the app quits only when Yes
		// is pressed.
		if (evt.Type == MenuEventType.Back)
		{
			BfSoloDialogWindow.Show(LanguageManager.Instance.Text[50], null,
				delegate(BfSoloDialogWindow.DialogButton button)
				{
					if (button == BfSoloDialogWindow.DialogButton.Yes)
					{
						Application.Quit();
					}
				});
		}
	}
	
	public override void OnRemoteDataChanged()
	{
		base.OnRemoteDataChanged();
		
		BfSoloMenuHelper.InitBestScoreText(BestScoreText, BestScoreIcon);
	}
	
	public override void AfterShowAnimation()
	{
		ServerScheduler.Instance.OnSynchronize(delegate	{
			if (MenuManager.IsTopMenu && !IsDuringAnimation) {
				DailyRewardMenu.TryShow();
			}
		});		
	}
	
	/// <summary>
	/// Schedules three retention notifications at 3, 7 and 14 days from now. The key and value come
	/// from the templates; day 7 gives "RETENTION_PUSH_7_DAYS_KEY". Each one is cancelled before it
	/// is scheduled, so calling this again replaces the earlier set instead of stacking them.
	/// </summary>
	public static void ScheduleRetentionPushNotifications()
	{
		int[] days = new int[] {3, 7, 14};
		int[] texts = new int[] {5, 8, 11};	
		
		for (int i = 0; i < days.Length; ++i)
		{
			Hashtable scheduleMessage = new Hashtable();
			string key = RETENTION_PUSH_X_DAYS_KEY.Replace("[X]", days[i].ToString());
			string value = RETENTION_PUSH_X_DAYS_VALUE.Replace("[X]", days[i].ToString());
			scheduleMessage[key] = value;

			PushNotificationManager.Instance.CancelScheduledNotification(key, value, PushNotificationManager.LocalNotifGroup.DontGroup);
			DateTime at = DateTime.Now + TimeSpan.FromDays(days[i]);
			// The integer Random.Range excludes its maximum, so it adds 0 or 1. The 3-day message
			// uses Text[5] or Text[6], chosen at random.
			int id = texts[i] + UnityEngine.Random.Range(0, 2);
			PushNotificationManager.Instance.ScheduleLocalNotification(at, 
				LanguageManager.Instance.Text[1], LanguageManager.Instance.Text[id], scheduleMessage,
				PushNotificationManager.LocalNotifGroup.Retention);
		}
	}
	/// <summary>
	/// Uses one fixed key, so each call cancels the pending lives notification and schedules a new
	/// one the given number of seconds from now.
	/// </summary>
	public static void ScheduleLivesRegeneratedPush(float seconds)
	{
		Hashtable scheduleMessage = new Hashtable();
		string key = LIVES_PUSH_KEY;
		string value = LIVES_PUSH_VALUE;
		scheduleMessage[key] = value;
		
		PushNotificationManager.Instance.CancelScheduledNotification(key, value, PushNotificationManager.LocalNotifGroup.DontGroup);
		DateTime at = DateTime.Now + TimeSpan.FromSeconds(seconds);
		PushNotificationManager.Instance.ScheduleLocalNotification(at, 
			LanguageManager.Instance.Text[1], LanguageManager.Instance.Text[4], scheduleMessage,
			PushNotificationManager.LocalNotifGroup.Retention);
	}	
	
	/// <summary>
	/// A single flag drives both sound effects and music.
	/// </summary>
	private void UpdateSoundSettings()
	{
		SoundEnabledIcon.SetActive(UserInterface.Instance.SoundEnabled);
		SoundDisabledIcon.SetActive(!UserInterface.Instance.SoundEnabled);						
		SoundManager.Instance.SoundEnabled = UserInterface.Instance.SoundEnabled;
		SoundManager.Instance.MusicEnabled = UserInterface.Instance.SoundEnabled;
	}
}
