/*
 * End-to-end tests that build the real scene with GameScene.Build and play it through Commands,
 * which taps objects by name, presses back and waits, and through Host touch input. The menu on
 * top is read from MainMenuManager and texts from named tk2dTextMesh objects. StartAfterTutorial
 * and Restart act as process restarts: they save prefs, reset the host, clear the singletons held
 * in static fields, rebuild the scene and wait a second. The tests cover the tutorial, daily
 * rewards, scoring and the freezer, losing and continues, the summary, running out of lives, shop
 * scrolling, the main menu, back and quit, exit notifications and achievements.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The game played from the start: the scene the start builds, driven by the start's commands.
/// </summary>
public class GameTests : EngineTest
{
	/// <summary>
	/// Difficulty 0's board ([row, column]); cell names are Cell_column_row.
	/// </summary>
	private static bool[,] FirstBoard
	{
		// It is read from LevelInterface on each use, so it is only valid while the scene exists.
		get { return LevelInterface.Instance.GetLevelForDifficulty(0).LevelData; }
	}

	/// <summary>
	/// A first start, then a restart with the tutorial and today's daily reward behind the player.
	/// </summary>
	private static void StartAfterTutorial()
	{
		NewProcess();
		GameScene.Build();
		// The profile is edited in the first process and picked up by the restart that follows.
		UserInterface.Instance.LastTutorialPage = 8;
		UserInterface.Instance.LastDailyRewardIndex = 0;
		UserInterface.Instance.LastDailyRewardClaimTime = ServerScheduler.Instance.GetSynchronizedTime();
		Restart();
	}

	private static void Restart()
	{
		// Saving first lets these edits reach the prefs that outlive Host.Reset.
		UserPlayerPrefs.Save();
		Host.Reset();
		NewProcess();
		GameScene.Build();
		// The wait gives the new scene time to open its first menu.
		Commands.Wait(1f);
	}

	/// <summary>
	/// The plain singletons a new process would make anew.
	/// </summary>
	private static void NewProcess()
	{
		const System.Reflection.BindingFlags Static = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
		typeof(AchievementManager).GetField("instance", Static).SetValue(null, null);
		typeof(AdsManager).GetField("_instance", Static).SetValue(null, null);
	}

	private static string Top
	{
		get { return MainMenuManager.Instance.TopMenu.name; }
	}

	private static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
	}

	private static void Tap(string name)
	{
		// Commands.Tap returns false when no active object has that name, and the message names
		// it.
		Assert.True(Commands.Tap(name), "no active " + name);
	}

	/// <summary>
	/// Taps every ship cell of the first board but the last n.
	/// </summary>
	private static void HitShips(int leave)
	{
		bool[,] board = FirstBoard;
		int ships = 0;
		foreach(bool ship in board)
		{
			ships += ship ? 1 : 0;
		}
		for(int row = 0; row < board.GetLength(0); row++)
		{
			for(int column = 0; column < board.GetLength(1); column++)
			{
				if(board[row, column] && ships-- > leave)
				{
					Tap("Cell_" + column + "_" + row);
				}
			}
		}
	}

	/// <summary>
	/// The nth water cell of the first board.
	/// </summary>
	private static string Water(int n = 0)
	{
		bool[,] board = FirstBoard;
		for(int row = 0; ; row++)
		{
			for(int column = 0; column < board.GetLength(1); column++)
			{
				if(!board[row, column] && n-- == 0)
				{
					return "Cell_" + column + "_" + row;
				}
			}
		}
	}

	private static void SpendAllLives()
	{
		while(UserInterface.Instance.Lifes.GetLifes() > 0)
		{
			// Each start and finish pair costs one life.
			UserInterface.Instance.Lifes.OnGameStarted();
			UserInterface.Instance.Lifes.OnGameFinished();
		}
	}

	/// <summary>
	/// The continue offer's Close appears after three seconds.
	/// </summary>
	private static void CloseContinue()
	{
		Commands.Wait(3f);
		Tap("ContinueCloseButton");
	}

	private static void Lose()
	{
		Tap("PlayButton");
		Tap(Water());
		// The wait lets the loss screen appear.
		Commands.Wait(1f);
	}

	[Fact]
	public void TheFirstStartOpensTheTutorialOverTheMainMenuAndALaterOneTheMainMenuWithTheBestScore()
	{
		GameScene.Build();
		Commands.Wait(1f);
		Assert.Equal("TutorialMenu", Top);
		// The main menu is already active under the tutorial.
		Assert.True(MainMenuManager.Instance.Menus["MainMenu"].gameObject.activeSelf);
		UserInterface.Instance.TopScore = 1234;
		StartAfterTutorial();
		Assert.Equal("MainMenu", Top);
		Assert.Equal("1 234", Text("BestScoreText"));
	}

	[Fact]
	public void TutorialPagesMoveWithTheArrowsAndBackAndPlayOnTheLastStartsAGame()
	{
		GameScene.Build();
		Commands.Wait(1f);
		Assert.Equal("How to play", Text("TutorialTitleText"));
		Tap("RightArrow");
		Tap("RightArrow");
		Assert.Equal("Tutorial page 3", Text("TutorialDescriptionText"));
		Assert.Equal("How to play", Text("TutorialTitleText"));
		Tap("LeftArrow");
		Assert.Equal("Tutorial page 2", Text("TutorialDescriptionText"));
		Commands.Back();
		Assert.Equal("Tutorial page 1", Text("TutorialDescriptionText"));
		// Six arrows from page 1 reach page 7, the last one.
		for(int i = 0; i < 6; i++)
		{
			Tap("RightArrow");
		}
		Assert.Equal("Tutorial page 7", Text("TutorialDescriptionText"));
		Tap("TutorialPlayButton");
		// Play on the last page stores page 8 and shows the daily reward before the game.
		Assert.Equal(8, UserInterface.Instance.LastTutorialPage);
		Assert.Equal("DailyRewardMenu", Top);
		Tap("ClaimButton");
		Assert.Equal("GameMenu", Top);
	}

	[Fact]
	public void ShipCellsScoreASolvedBoardLeadsOnAndTheFreezerStopsTheTimer()
	{
		StartAfterTutorial();
		UserInterface.Instance.TimeFreezers = 1;
		Tap("PlayButton");
		Assert.Equal("GameMenu", Top);
		Assert.Equal("1", Text("LevelText"));
		HitShips(0);
		Assert.NotEqual("0", Text("ScoreText"));
		// Hitting every ship cell scores points and moves on to level 2.
		Assert.Equal("2", Text("LevelText"));

		float before = Timer();
		Tap("TimerFreezerButton");
		// Tapping the freezer uses the only freezer.
		Assert.Equal(0, UserInterface.Instance.TimeFreezers);
		Commands.Wait(2f);
		// The timer is unchanged after 2 s, and after 6 s more it has moved, so the freeze is
		// shorter than 8 s.
		Assert.Equal(before, Timer(), 2);
		Commands.Wait(6f);
		Assert.True(Timer() < before);
	}

	private static float Timer()
	{
		return GameObject.Find("Timer").GetComponent<GameTimerProgress>().GetPercent();
	}

	[Fact]
	public void WaterOrTheEndOfTimeLosesAndWithNoLivesPlayOpensOutOfLives()
	{
		StartAfterTutorial();
		Lose();
		Assert.Equal("Wrong cell!", Text("LooseReasonText"));
		CloseContinue();
		Assert.Equal("Summary", Top);
		Tap("MenuButton");
		Tap("PlayButton");
		// Forty seconds outlast the session timer, so the loss is by time.
		Commands.Wait(40f);
		Assert.Equal("Time is up!", Text("LooseReasonText"));

		// This finishes the game left open by the timeout before the remaining lives are spent.
		UserInterface.Instance.Lifes.OnGameFinished();
		SpendAllLives();
		Restart();
		Tap("PlayButton");
		Assert.Equal("OutOfLifeMenu", Top);
	}

	[Fact]
	public void ContinueUsesACreditPurchaseAnswersUnpaidAVideoContinuesAndCloseEndsTheGame()
	{
		StartAfterTutorial();
		UserInterface.Instance.Continues = 1;
		Lose();
		Assert.Equal("ContinueMenu", Top);
		// With one continue credit, ContinueButton spends it and resumes the game.
		Tap("ContinueButton");
		Assert.Equal("GameMenu", Top);
		Assert.Equal(0, UserInterface.Instance.Continues);

		Tap(Water(1));
		Commands.Wait(1f);
		// With no credits left, buying is cancelled and the offer stays open, while the video
		// resumes the game.
		string log = CaptureLog(delegate { Tap("ContinueButtonBuy"); });
		Assert.Contains("canceled", log);
		Assert.Equal("ContinueMenu", Top);
		log = CaptureLog(delegate { Tap("PlayVideoButton"); });
		Assert.Contains("Fyber: video shown", log);
		Assert.Equal("GameMenu", Top);

		Tap(Water(2));
		Commands.Wait(1f);
		CloseContinue();
		Assert.Equal("Summary", Top);
	}

	[Fact]
	public void SummaryShowsTheGameAndTheLeaderboardAndItsButtonsLeadOn()
	{
		StartAfterTutorial();
		Tap("PlayButton");
		HitShips(FirstBoard.Length);
		Tap("Cell_0_0");
		Tap(Water());
		Commands.Wait(1f);
		CloseContinue();
		Commands.Wait(2f);
		Assert.Equal("Summary", Top);
		// The game's score has become the top score and fills the first leaderboard row as "You".
		Assert.Equal(Text("PointsText"), TextHelper.ValueTo3GroupedString(UserInterface.Instance.TopScore));
		Assert.Equal("1", Text("SummaryLevelText"));
		Assert.Equal("You", Text("PlayerName1"));
		Assert.Equal(Text("PointsText"), Text("PlayerScore1"));

		Assert.Contains("Share: ", CaptureLog(delegate { Tap("ShareButton"); }));
		Tap("SummaryRankingButton");
		Assert.Equal("SocialMenu", Top);
		Tap("SocialCloseButton");
		Tap("SummaryShopButton");
		Assert.Equal("ShopMenu", Top);
		Tap("ShopCloseButton");
		Assert.Equal("Summary", Top);
		Tap("PlayAgainButton");
		Assert.Equal("GameMenu", Top);
	}

	[Fact]
	public void OutOfLivesCountsDownBuysUnpaidAndItsVideoStartsAGame()
	{
		StartAfterTutorial();
		SpendAllLives();
		Tap("PlayButton");
		Assert.Equal("OutOfLifeMenu", Top);
		string countdown = Text("LifeTimerText");
		Commands.Wait(2f);
		// The countdown text changes as time passes.
		Assert.NotEqual(countdown, Text("LifeTimerText"));
		Assert.Contains("canceled", CaptureLog(delegate { Tap("BuyLivesButton"); }));
		Assert.Equal("OutOfLifeMenu", Top);
		Tap("OutOfLifeCloseButton");
		Assert.Equal("MainMenu", Top);
		Tap("PlayButton");
		Tap("LifeVideoButton");
		Assert.Equal("GameMenu", Top);
	}

	[Fact]
	public void OutOfLivesStartsAGameWithTheNextLifeWhenItComes()
	{
		StartAfterTutorial();
		SpendAllLives();
		// The time stored under "nrt" is set three seconds ahead, so after the restart a life
		// arrives within the 4-second wait and the game opens by itself.
		UserPlayerPrefs.SetDateTime("nrt", ServerScheduler.Instance.GetSynchronizedTime().AddSeconds(3));
		Restart();
		Tap("PlayButton");
		Assert.Equal("OutOfLifeMenu", Top);
		Commands.Wait(4f);
		Assert.Equal("GameMenu", Top);
		UserInterface.Instance.Lifes.OnGameFinished();
		// The game used the life that came back.
		Assert.Equal(0, UserInterface.Instance.Lifes.GetLifes());
	}

	[Fact]
	public void TheShopScrollsAnArrowHiddenWhileHeldLetsGoBuysNothingUnpaidAndCloses()
	{
		StartAfterTutorial();
		Tap("ShopButton");
		Assert.Equal("ShopMenu", Top);
		DynamicTable table = GameObject.Find("ShopTable").GetComponent<DynamicTable>();
		// The drag starts at a point 3 right and 5 down from the table, as the menu camera sees
		// it, and moves 40 pixels up on each of five frames.
		Vector3 start = MainMenuManager.Instance.MenuCamera.WorldToScreenPoint(table.transform.position + new Vector3(3f, -5f, 0f));
		Host.TouchDown(0, start);
		for(int i = 1; i <= 5; i++)
		{
			Host.RunFrame(Commands.FrameTime);
			Host.TouchMove(0, start + new Vector3(0f, 40f * i, 0f));
		}
		Host.TouchUp(0);
		Commands.Wait(1f);
		float dragged = table.Position.y;
		Assert.True(dragged > 0f);
		// TopArrow scrolls back, so y drops below the dragged position.
		Tap("TopArrow");
		Assert.True(table.Position.y < dragged);
		GameObject bottom = GameObject.Find("BottomArrow");
		Host.TouchDown(0, Commands.ScreenPoint(bottom));
		Commands.Wait(5f);
		// Holding BottomArrow for 5 s scrolls until the arrow hides.
		Assert.False(bottom.activeSelf);
		Host.TouchUp(0);
		Tap("ShopCloseButton");
		Tap("ShopButton");
		Tap("TopArrow");
		Commands.Wait(1f);
		Assert.True(table.Position.y < table.MaxPosition.y);
		int continues = UserInterface.Instance.Continues;
		Assert.Contains("canceled", CaptureLog(delegate { Tap("BuyContinues"); }));
		// A cancelled purchase leaves the continues unchanged.
		Assert.Equal(continues, UserInterface.Instance.Continues);
		Tap("ShopCloseButton");
		Assert.Equal("MainMenu", Top);
	}

	[Fact]
	public void TheDailyRewardShowsOncePerPeriodAndGrowsDayByDay()
	{
		StartAfterTutorial();
		Assert.Equal("MainMenu", Top);
		// Moving the last claim a minute past the refresh period makes a reward due at the next
		// start.
		UserInterface.Instance.LastDailyRewardClaimTime = ServerScheduler.Instance.GetSynchronizedTime().AddSeconds(-BalanceInterface.Instance.GetBalance().DailyRewardRefreshTime - 60);
		Restart();
		Assert.Equal("DailyRewardMenu", Top);
		Assert.Equal("+1", Text("ContinuesRewardText"));
		Assert.Equal("+1", Text("LivesRewardText"));
		Tap("ClaimButton");
		Assert.Equal("MainMenu", Top);
		Assert.Equal(1, UserInterface.Instance.Continues);
		// The day-1 claim gives one continue and one freezer.
		Assert.Equal(1, UserInterface.Instance.TimeFreezers);
		Restart();
		// Restarting right after a claim shows no reward.
		Assert.Equal("MainMenu", Top);
		UserInterface.Instance.LastDailyRewardClaimTime = ServerScheduler.Instance.GetSynchronizedTime().AddSeconds(-BalanceInterface.Instance.GetBalance().DailyRewardRefreshTime - 60);
		Restart();
		Assert.Equal("DailyRewardMenu", Top);
		// The next period's reward grows to +2 lives.
		Assert.Equal("+2", Text("LivesRewardText"));
	}

	[Fact]
	public void CreditsInstructionsRankingAndSoundFromTheMainMenu()
	{
		StartAfterTutorial();
		Tap("CreditsButton");
		Assert.Equal("TextMenu", Top);
		Tap("TextCloseButton");
		Assert.Equal("MainMenu", Top);
		Tap("InstructionsButton");
		Assert.Equal("TextMenu", Top);
		Commands.Back();
		Assert.Equal("MainMenu", Top);

		Tap("RankingButton");
		Assert.Equal("SocialMenu", Top);
		Assert.Contains("Social: leaderboards shown", CaptureLog(delegate { Tap("LeaderboardButton"); }));
		Assert.Contains("Social: achievements shown", CaptureLog(delegate { Tap("AchievementsButton"); }));
		Tap("SocialCloseButton");
		Assert.Equal("MainMenu", Top);

		Tap("SoundButton");
		Assert.False(SoundManager.Instance.MusicEnabled);
		// The sound setting is saved and applied to the music after a restart.
		Restart();
		Assert.False(UserInterface.Instance.SoundEnabled);
		Assert.False(SoundManager.Instance.MusicEnabled);
	}

	[Fact]
	public void BackAsksBeforeQuittingOrEndingAGame()
	{
		StartAfterTutorial();
		// Back on the main menu asks before quitting, and No keeps the game open.
		Commands.Back();
		Assert.Equal("BfSoloDialogWindow", Top);
		Tap("NoButton");
		Assert.Equal("MainMenu", Top);
		Tap("PlayButton");
		Commands.Back();
		Assert.Equal("BfSoloDialogWindow", Top);
		// Back during a game asks, and Yes ends the game.
		Tap("YesButton");
		Assert.NotEqual("GameMenu", Top);
		Tap("MenuButton");
		Commands.Back();
		Tap("YesButton");
		// The final Back and Yes on the menu request quitting the application.
		Assert.True(Application.QuitRequested);
	}

	[Fact]
	public void LeavingTheGameSchedulesTheComeBackNotificationsOnce()
	{
		LocalNotificationsPlugin.Scheduled.Clear();
		// The first run gets "quit" as console input; the second, after a reset, gets none.
		Console.SetIn(new System.IO.StringReader("quit\n"));
		Program.Main();
		Host.Reset();
		Console.SetIn(new System.IO.StringReader(""));
		Program.Main();
		// After both runs only three notifications are scheduled, 3, 7 and 14 days ahead.
		Assert.Equal(new[] { 3, 7, 14 }, LocalNotificationsPlugin.Scheduled.ConvertAll(delegate(LocalNotificationsPlugin.Notification n) { return (int)Math.Round((n.Time - DateTime.Now).TotalDays); }));
	}

	[Fact]
	public void AchievementsCountActionsResetPerGameSurviveARestartAndReachTheSocialPlatform()
	{
		StartAfterTutorial();
		// Two anchors report a progress of 66 to one achievement and nothing to the other.
		string log = CaptureLog(delegate { AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.AnchorUsed, 2); });
		Assert.Contains("Social: progress 66 reported to CgkIwKL_pOsCEAIQDQ", log);
		Assert.DoesNotContain("CgkIwKL_pOsCEAIQDA", log);
		AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.ShipSunk, 5);
		// The sinks are counted before the reset, and one more afterwards gives the reported
		// progress of 4.
		AchievementManager.Instance.ResetValues(AchievementManager.ResetPolicy.BeforeGame);
		log = CaptureLog(delegate { AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.ShipSunk); });
		Assert.Contains("Social: progress 4 reported to CgkIwKL_pOsCEAIQCQ", log);

		Restart();
		log = CaptureLog(delegate { AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.AnchorUsed); });
		// After the restart one more anchor completes the achievement, so the earlier count was
		// kept.
		Assert.Contains("Social: achievement completed CgkIwKL_pOsCEAIQDQ", log);
	}
}
