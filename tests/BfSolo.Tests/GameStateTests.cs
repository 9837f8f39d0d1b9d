/*
 * Tests of the persisted player profile and the services around it: lives that refill over time,
 * daily video limits, VIP time, ad placement frequencies and priorities, billing, texts, pushes,
 * analytics and social reporting. Each test starts with the constructor's scene, whose first frame
 * syncs server time. Restart acts as a new process and shifts the server clock through the static
 * GameServerTime.Offset, so time-based rules can be checked without waiting. Dispose sets the
 * offset back so later tests see no skew.
 */
using System;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class GameStateTests : EngineTest
{
	public GameStateTests()
	{
		StartGame();
	}

	public override void Dispose()
	{
		// The offset is static and would otherwise carry into the next test.
		GameServerTime.Offset = TimeSpan.Zero;
		base.Dispose();
	}

	/// <summary>
	/// The game's singletons as the scene holds them; the first frame synchronizes the server time.
	/// </summary>
	private static void StartGame()
	{
		var root = new GameObject("Scene");
		root.SetActive(false);
		foreach(Type t in new[] { typeof(ServerScheduler), typeof(UserInterface), typeof(BalanceInterface), typeof(PushNotificationManager), typeof(FyberAdsPlugin), typeof(InAppBillingAND) })
		{
			new GameObject(t.Name, t).transform.parent = root.transform;
		}
		var language = new GameObject("LanguageManager", typeof(BfSoloLanguageInitializer)).AddComponent<LanguageManager>();
		language.Initializer = language.GetComponent<BfSoloLanguageInitializer>();
		language.transform.parent = root.transform;
		root.SetActive(true);
		Host.RunFrame(0.02f);
	}

	/// <summary>
	/// A new process: nothing kept but the PlayerPrefs file; the server's clock is ahead by the given time.
	/// </summary>
	private static void Restart(TimeSpan serverClockAhead)
	{
		Host.Reset();
		// The offset is set before StartGame so that the first frame's sync already sees the
		// shifted clock.
		GameServerTime.Offset = serverClockAhead;
		StartGame();
	}

	[Fact]
	public void ProfileSurvivesARestart()
	{
		UserInterface profile = UserInterface.Instance;
		// A fresh profile has these defaults.
		Assert.Equal(new object[] { 0, 0, -1, true, false }, new object[] { profile.TopScore, profile.Continues, profile.LastDailyRewardIndex, profile.SoundEnabled, profile.IsTutorialFinished });
		profile.TopScore = 1200;
		profile.Continues = 3;
		profile.TimeFreezers = 2;
		profile.LastTutorialPage = 8;
		profile.SoundEnabled = false;

		Restart(TimeSpan.Zero);
		profile = UserInterface.Instance;
		// IsTutorialFinished is never set directly; it comes back true after LastTutorialPage is
		// set to 8.
		Assert.Equal(new object[] { 1200, 3, 2, 8, false, true }, new object[] { profile.TopScore, profile.Continues, profile.TimeFreezers, profile.LastTutorialPage, profile.SoundEnabled, profile.IsTutorialFinished });
	}

	[Fact]
	public void LivesAreTakenByGamesAndComeBackWithTimeUpToTheMaximum()
	{
		LifeCounter lifes = UserInterface.Instance.Lifes;
		Assert.Equal(5, lifes.GetLifes());
		// Starting a game takes no life; finishing one does, and the missing life is due in 600 s.
		lifes.OnGameStarted();
		Assert.Equal(5, lifes.GetLifes());
		lifes.OnGameFinished();
		Assert.Equal(4, lifes.GetLifes());
		Assert.Equal(600.0, lifes.GetTimeToRefreshNextLife().TotalSeconds, 3);

		Host.RunSeconds(590f, 10f);
		// At 590 s the life is not back yet; at 610 s it is, and refreshing stops at the maximum
		// of 5.
		Assert.Equal(4, lifes.GetLifes());
		Host.RunSeconds(20f, 10f);
		Assert.Equal(5, lifes.GetLifes());
		Assert.False(lifes.IsDuringRefresh());

		for(int i = 0; i < 3; i++)
		{
			lifes.OnGameStarted();
			lifes.OnGameFinished();
		}
		Assert.Equal(2, lifes.GetLifes());

		// The 610 s played passed on the server's clock too; 1500 s more pass before the next start.
		Restart(TimeSpan.FromSeconds(610 + 1500));
		lifes = UserInterface.Instance.Lifes;
		Assert.Equal(4, lifes.GetLifes());
		Assert.InRange(lifes.GetTimeToRefreshNextLife().TotalSeconds, 290.0, 300.0);

		Restart(TimeSpan.FromDays(1));
		Assert.Equal(5, UserInterface.Instance.Lifes.GetLifes());
	}

	[Fact]
	public void LivesStartingBelowTheMaximumComeBackAfterAGame()
	{
		// Starting with 3 lives, losing one refills back to 3.
		BalanceInterface.Instance.GetBalance().LivesStartAmount = 3;
		LifeCounter lifes = UserInterface.Instance.Lifes;
		lifes.OnGameStarted();
		lifes.OnGameFinished();
		Assert.Equal(2, lifes.GetLifes());
		Host.RunSeconds(610f, 10f);
		Assert.Equal(3, lifes.GetLifes());
	}

	[Fact]
	public void VideoAdLimitsCountPerDayAndVipTimeAddsUp()
	{
		UserInterface profile = UserInterface.Instance;
		// Three continues earned by video reach the daily limit; the life-by-video limit is
		// counted separately.
		for(int i = 0; i < 3; i++)
		{
			Assert.False(profile.IsContinuesByVideoAdLimitHit());
			profile.IncContinuesAddedByVideoAdCounter();
		}
		Assert.True(profile.IsContinuesByVideoAdLimitHit());
		Assert.False(profile.IsLifeByVideoAdLimitHit());

		VipPack pack = BalanceInterface.Instance.GetBalance().VipPacks[0];
		Assert.False(profile.IsVipPackActive());
		profile.SetVipPack(pack);
		profile.SetVipPack(pack);
		// Applying a pack twice adds its time, giving 14 days in total.
		Assert.Equal(TimeSpan.FromDays(14), profile.GetAdsOffTimeLeft());

		Restart(TimeSpan.FromDays(1));
		profile = UserInterface.Instance;
		// A day later the video counter has reset, and about 13 days of ad-free time remain.
		Assert.False(profile.IsContinuesByVideoAdLimitHit());
		Assert.InRange(profile.GetAdsOffTimeLeft().TotalDays, 12.99, 13.0);

		Restart(TimeSpan.FromDays(15));
		// 15 days later the 14-day pack has run out.
		Assert.False(UserInterface.Instance.IsVipPackActive());
	}

	[Fact]
	public void ActionCountsSurviveARestartAndProgressReachesTheSocialPlatform()
	{
		// The counter turns keys into strings and back with the two delegates, here the enum's int
		// value; unseen keys read as 0.
		var counter = new ActionCounter<Language>(l => ((int)l).ToString(), s => (Language)int.Parse(s));
		counter.SetValue(Language.Polish, counter.GetValue(Language.Polish) + 3);
		counter.SetValue(Language.English, 1);
		UserPlayerPrefs.SetLongString("achievement_manager_action_counter", counter.Serialize());
		UserPlayerPrefs.Save();

		Restart(TimeSpan.Zero);
		counter = new ActionCounter<Language>(l => ((int)l).ToString(), s => (Language)int.Parse(s));
		counter.Deserialize(UserPlayerPrefs.GetLongString("achievement_manager_action_counter"));
		Assert.Equal(new[] { 3, 1, 0 }, new[] { counter.GetValue(Language.Polish), counter.GetValue(Language.English), counter.GetValue(Language.Russian) });

		// The calls BfSoloSocial makes for AchievementManager: sign in, then report a percentage.
		GoogleServicesHelper.Initialize();
		Social.localUser.Authenticate(null);
		Social.ReportProgress("CgkIwKL_pOsCEAIQCQ", (double)40, null);
		IAchievement[] achievements = null;
		Social.LoadAchievements(delegate(IAchievement[] a) { achievements = a; });
		Assert.Equal(40.0, Array.Find(achievements, a => a.id == "CgkIwKL_pOsCEAIQCQ").percentCompleted);
		// The signed-in local user is the same user PlayGamesPlatform reports.
		Assert.Equal(Social.localUser.id, PlayGamesPlatform.Instance.GetUserId());
	}

	[Fact]
	public void AdsFollowTheBalanceFrequenciesAndPrioritiesAndNeverReachAVip()
	{
		// AdsManager counts per process; this test is a new one.
		typeof(AdsManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Balance balance = BalanceInterface.Instance.GetBalance();
		// No startup ad is shown before the tutorial is finished; after that one is shown, then
		// none on the next start.
		Assert.DoesNotContain("shown", ShowAd(AdsManager.Placement.Startup));
		UserInterface.Instance.LastTutorialPage = 8;
		Assert.Contains("Fyber: interstitial shown at mainMenu", ShowAd(AdsManager.Placement.Startup));
		Assert.DoesNotContain("shown", ShowAd(AdsManager.Placement.Startup));

		// With video frequency 0 and interstitial frequency 2, the interstitial shows on every
		// second summary.
		balance.AdVideoSummaryFrequency = 0;
		balance.AdInterstitialSummaryFrequency = 2;
		Assert.DoesNotContain("shown", ShowAd(AdsManager.Placement.Summary));
		Assert.Contains("Fyber: interstitial shown at summaryScreen", ShowAd(AdsManager.Placement.Summary));

		balance.AdVideoSummaryFrequency = 1;
		Assert.Contains("Fyber: video shown at summaryScreen", ShowAd(AdsManager.Placement.Summary));
		// With video frequency 1 a video shows; raising the video priority to 3 gives the
		// interstitial instead.
		balance.AdVideoPriority = 3;
		Assert.Contains("Fyber: interstitial shown at summaryScreen", ShowAd(AdsManager.Placement.Summary));

		UserInterface.Instance.SetVipPack(balance.VipPacks[0]);
		// With a VIP pack active, two summaries in a row show nothing.
		Assert.DoesNotContain("shown", ShowAd(AdsManager.Placement.Summary) + ShowAd(AdsManager.Placement.Summary));
	}

	private static string ShowAd(AdsManager.Placement placement)
	{
		return CaptureLog(delegate
		{
			// The view is counted before ShowAd, as a placement does, so frequencies count this
			// view.
			AdsManager.Instance.IncrementPlacementView(placement);
			AdsManager.Instance.ShowAd(placement);
		});
	}

	[Fact]
	public void BillingHasNoProductInfoBeforeInitAndAPriceAfter()
	{
		InAppBillingAND billing = InAppBillingAND.Instance;
		// Before Init there is no product info.
		Assert.Null(billing.GetInfoById(InAppBillingAND.productIDLives));
		billing.Init();
		Assert.NotNull(billing.GetInfoById(InAppBillingAND.productIDLives).price);
	}

	[Fact]
	public void TextsPushesAndAnalyticsEvents()
	{
		Assert.Equal(Language.English, LanguageManager.Instance.CurrentLanguage);
		Assert.Equal("Time is up!", LanguageManager.Instance.Text[21]);

		// Each game start schedules the "lives full" push again and cancels the earlier one.
		LocalNotificationsPlugin.Scheduled.Clear();
		LocalNotificationsPlugin.Cancelled.Clear();
		LifeCounter lifes = UserInterface.Instance.Lifes;
		lifes.OnGameStarted();
		lifes.OnGameFinished();
		lifes.OnGameStarted();
		Assert.Single(LocalNotificationsPlugin.Scheduled);
		Assert.Single(LocalNotificationsPlugin.Cancelled);
		Assert.Equal(LanguageManager.Instance.Text[4], LocalNotificationsPlugin.Scheduled[0].Message);
		Assert.InRange((LocalNotificationsPlugin.Scheduled[0].Time - DateTime.Now).TotalSeconds, 1190.0, 1200.0);

		SwrveAnalytics.Events.Clear();
		SwrveManager.ReportEvent(SwrveManager.Events.ShopStartPurchase + "." + SwrveManager.GetProductIDForReporting(InAppBillingAND.productIDLives));
		SwrveManager.ReportStoreCancelPurchase(InAppBillingAND.productIDLives, "shop");
		// Events are recorded as strings, with the product reported as "lives".
		Assert.Equal(new[] { "ShopStartPurchase.lives", "StoreCancelPurchase item=lives source=shop" }, SwrveAnalytics.Events);
	}
}
