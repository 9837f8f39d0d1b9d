/*
 * Shows the end-of-game results for the GameSession handed to the static Show, which must run
 * before the menu loads because OnLoad reads that session. isThisReturn is false on the first load
 * after Show and becomes true on unload, so returning to this menu from another one does not
 * report scores again, rebuild the leaderboard part or show another ad. When the local user is
 * authenticated with the social platform, the score is reported first, then the best-score
 * leaderboard and its user profiles are loaded and three player slots are filled around the local
 * user. Otherwise the personal best score is shown instead of the player slots.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class Summary : BfSoloMenu
{
	public ProcedurallyAnimatedButton PlayButton;
	public ProcedurallyAnimatedButton MenuButton;
	public ProcedurallyAnimatedButton RankingButton;
	public ProcedurallyAnimatedButton ShopButton;
	public ProcedurallyAnimatedButton ShareButton;

	public tk2dTextMesh PointsText;

	public GameObject BestScorePart;
	public GameObject BestScoreIcon;
	public tk2dTextMesh BestScoreText;

	public tk2dTextMesh LevelText;

	public GameObject StatsPart;
	public tk2dTextMesh ShipsSunkText;
	public tk2dTextMesh HitsText;
	public tk2dTextMesh TimeTakenText;

	public GameObject ScoreLoggedPositionMarker;
	public GameObject ScoreNotLoggerPositionMarker;
	public GameObject StatsLoggedPositionMarker;
	public GameObject StatsNotLoggedPositionMarker;

	public GameObject PlayersRoot;
	public SummaryPlayer[] Players;
	public SummaryLoading LoadingPart;
	public bool NotifySocialAutenticatedInEditor = true;

	private GameSession session;
	/// <summary>
	/// True after this menu has been unloaded once since the last Show, marking the next load as a
	/// return.
	/// </summary>
	private bool isThisReturn;

	public static void Show(GameSession session)
	{
		var menu = MainMenuManager.Instance.Menus["Summary"].EventCallback as Summary;
		menu.session = session;
		menu.isThisReturn = false;
		BfSoloMenuHelper.ChangeMenuWithStandardAnimation("Summary");
		SwrveManager.ReportEvent(SwrveManager.Events.SummaryEnter);
	}

	public override void FitToResolution(bool firstTime)
	{
		// Moves MenuButton sideways so its distance from the left edge equals its distance from
		// the bottom; e.g. distY 1.2 and distX 0.8 give diff 0.4, moving it 0.4 right so both
		// distances are 1.2.
		float distY = (MenuButton.transform.position.y - PositionHelper.GetPosition(MenuCamera, PositionHelper.Bottom).y).Abs();
		float distX = (MenuButton.transform.position.x - PositionHelper.GetPosition(MenuCamera, PositionHelper.Left).x).Abs();
		float diff = distY - distX;
		MenuButton.transform.position += diff * Vector3.right;
	}

	public override void OnLoad()
	{
		base.OnLoad();

		PointsText.text = TextHelper.ValueTo3GroupedString(session.GetPoints());
		PointsText.Commit();

		BfSoloMenuHelper.InitBestScoreText(BestScoreText, BestScoreIcon);

		LevelText.text = session.GetMissionNumber().ToString();

		ShipsSunkText.text = TextHelper.ValueTo3GroupedString(session.GetSinkCount());
		HitsText.text = TextHelper.ValueTo3GroupedString(session.GetHits());
		TimeTakenText.text = TextHelper.FormatTime(session.GetSessionTime());

		if(UseSocialPlatform())
		{
			// On a return nothing here is touched, so the layout and player slots from the first
			// load stay as they were.
			if(!isThisReturn)
			{
				PointsText.transform.position = ScoreLoggedPositionMarker.transform.position;
				StatsPart.transform.position = StatsLoggedPositionMarker.transform.position;

				BestScorePart.gameObject.SetActive(false);
				PlayersRoot.gameObject.SetActive(false);
				// The loading indicator stays visible until both the score report and the
				// leaderboard load have called back.
				LoadingPart.gameObject.SetActive(true);

				Debug.LogError("RAPORTUJE");
				ReportScore(() =>
				{
					Debug.LogError("ZARAPORTOWALEM");
					GetSocialData((userId, users, scores) =>
					{
						PlayersRoot.gameObject.SetActive(true);
						LoadingPart.gameObject.SetActive(false);
						SetPlayerData(userId, scores, users);
					});
				});
			}
		}
		else
		{
			LoadingPart.gameObject.SetActive(false);

			PointsText.transform.position = ScoreNotLoggerPositionMarker.transform.position;
			StatsPart.transform.position = StatsNotLoggedPositionMarker.transform.position;

			BestScorePart.gameObject.SetActive(true);
			PlayersRoot.gameObject.SetActive(false);
		}

		// Counts and shows the summary ad only once per Show, not when coming back from another
		// menu.
		if(!isThisReturn)
		{
			AdsManager.Instance.IncrementPlacementView(AdsManager.Placement.Summary);
			AdsManager.Instance.ShowAd(AdsManager.Placement.Summary);
		}
	}

	public override void OnUnload()
	{
		base.OnUnload();
		session.StopSummaryMusic();
		// Shifts the menu 100 units along X on unload.
		transform.position += new Vector3(100.0f, 0.0f, 0.0f);
		isThisReturn = true;
		// Releasing each slot resets its icon and cancels any pending image polling.
		for(int i = 0; i < Players.Length; i++)
		{
			Players[i].Release();
		}
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if(element is ProcedurallyAnimatedButton
			&& evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
		{
			if (element == PlayButton)
			{
				// With no lives left, the replay button opens the out-of-lives menu instead of a
				// new game.
				if (UserInterface.Instance.Lifes.GetLifes() > 0)
				{
					SwrveManager.ReportEvent(SwrveManager.Events.SummaryReplay);
					BfSoloMenuHelper.ChangeMenuWithStandardAnimation("GameMenu");
				}
				else
				{
					SwrveManager.ReportEvent(SwrveManager.Events.SummaryLives);
					BfSoloMenuHelper.ChangeMenuWithStandardAnimation("OutOfLifeMenu");
				}
			}
			else if (element == MenuButton)
			{
				SwrveManager.ReportEvent(SwrveManager.Events.SummaryMenu);
				GameMenu.Instance.ClearGame();
				BfSoloMenuHelper.MoveToMainMenu();
			}
			else if (element == ShareButton)
			{
				SwrveManager.ReportEvent(SwrveManager.Events.ShareClick);
				AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.ScoreShared, 1);
				SharingUtility.Share();
			}
			else if (element == ShopButton)
			{
				SwrveManager.ReportEvent(SwrveManager.Events.SummaryShop);
				BfSoloMenuHelper.ChangeMenuWithStandardAnimation("ShopMenu");
			}
			else if (element == RankingButton)
			{
				SwrveManager.ReportEvent(SwrveManager.Events.SummaryLeaderboard);
				BfSoloMenuHelper.ShowSocialUI();
			}
		}
	}
	
	public override void OnUncaughtEvent(MenuEvent evt)
	{
		if(evt.Type == MenuEventType.Back)
		{
			BfSoloMenuHelper.MoveToMainMenu();
		}
	}
	
	private bool UseSocialPlatform()
	{
		return Social.localUser.authenticated;
	}
	
	#region sociall report
	
	private void ReportScore(ActionDelegate onFinish)
	{
		// Only the best-score report drives onFinish, which runs whether or not the report
		// succeeded; the level and sunk-ship reports are sent with no callback.
		Social.ReportScore(session.GetPoints(), BfSoloLeaderboard.BestScoreID, (bool success) =>
		{
			if (onFinish != null)
			{
				onFinish();
			}
		});

		Social.ReportScore(session.GetMissionNumber(), BfSoloLeaderboard.LevelReachedID, null);
		Social.ReportScore(session.GetSinkCount(), BfSoloLeaderboard.SunkShipsID, null);
	}
	
	private void GetSocialData(ActionDelegate<string, IUserProfile[], IScore[]> onFinish)
	{
		GetSocialDataUnitySocial(onFinish);
	}
	
	private void GetSocialDataUnitySocial(ActionDelegate<string, IUserProfile[], IScore[]> onFinish)
	{
		Debug.LogError("LOAD SCORES!!!");
		Social.LoadScores(BfSoloLeaderboard.BestScoreID, scores =>
		{
			Debug.LogError("SCORES LOADED, COUNT=" + scores.Length);
			// Profiles are requested for exactly the users in the loaded scores, and onFinish gets
			// the local social ID with both arrays.
			string[] userIds = Array.ConvertAll(scores, s => s.userID);
			Social.LoadUsers(userIds, users =>
			{
				Debug.LogError("USERS LOADED, COUNT=" + users.Length);
				if (onFinish != null)
				{
					onFinish(BfSoloMenuHelper.GetSocialID(), users, scores);
				}
			});
		});
	}
	
	private void GetStubSocialData(ActionDelegate<string, IUserProfile[], IScore[]> onFinish)
	{
		IUserProfile[] users = new IUserProfile[]
		{
			new StubUser("4", "Sample Player", null)
		};
		IScore[] scores = new IScore[]
		{
			new StubScore("4", 40),
		};
		string userID = "4";
		Scheduler.Instance.AddTask(2f, () =>
		                                  {
			if (onFinish != null)
			{
				onFinish(userID, users, scores);
			}
		});
	}
	
	private void SetPlayerData(string userId, IScore[] scores, IUserProfile[] users)
	{
		Debug.LogError("SET PLAYER DATA");
		// Sorts scores from highest to lowest so idx is the local user's position in that order.
		Array.Sort(scores, (x,y) => -x.value.CompareTo(y.value));
		int idx = Array.FindIndex(scores, x => x.userID == userId);
		for (int i = 0; i < 3; i++)
		{
			// Slots 0, 1 and 2 show the entries at idx-1, idx and idx+1; e.g. with the local user
			// first (idx 0), slot 0 is hidden and slots 1 and 2 show the top two scores.
			int scoreIndex = idx + i - 1;
			// Also hides every slot when the local user is missing from the scores (idx -1), and a
			// slot whose score has no loaded profile.
			if (scoreIndex < 0 || scoreIndex >= scores.Length || idx < 0 || Array.Find(users, u => u.id == scores[scoreIndex].userID) == null)
			{
				Players[i].gameObject.SetActive(false);
				continue;
			}
			else
			{
				Players[i].gameObject.SetActive(true);
			}
			
			// Looks the profile up again; the check above has already made sure it exists.
			var user = Array.Find(users, u => u.id == scores[scoreIndex].userID);
			Players[i].Init(userId, user, scores[scoreIndex]);
		}
	}
	#endregion

	#region StubUser
	private class StubUser : IUserProfile
	{
		private string _id;
		private Texture2D _image;
		private string _userName;
		
		public StubUser(string id, string userName, Texture2D image)
		{
			this._id = id;
			this._userName = userName;
			this._image = image;
		}
		
		public string id { get { return _id; } }
		public Texture2D image { get { return _image; } }
		public bool isFriend { get { return false; } }
		public UserState state { get { return UserState.Online; } }
		public string userName { get { return _userName; } }
	}
	
	private class StubScore : IScore
	{
		private long _value;
		private string _userID;
		private string _leaderboardID = "0";
		
		public StubScore(string userID, long value)
		{
			this._userID = userID;
			this._value = value;
		}
		
		public System.DateTime date { get { return System.DateTime.Now; } }
		public string formattedValue { get { return value.ToString(); } }
		public int rank { get { return 5; } }
		public string userID { get { return _userID; } }
		public string leaderboardID { get { return _leaderboardID; } set { _leaderboardID = value; } }
		public long value { get { return _value; } set { _value = value; } }
		
		public void ReportScore(System.Action<bool> callback)
		{
			Scheduler.Instance.AddTask(0.5f, () =>
           	{
				if (callback != null)
				{
					callback(true);
				}
			});
		}
	}
	
	#endregion
}
