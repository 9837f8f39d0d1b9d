/*
 * Keeps persistent per-action counters and uses them to drive a fixed table of achievements,
 * reporting each one's progress as a percentage to the social platform. The singleton is created
 * lazily; at that point each achievement gets its array index as Id, and the counters and saved
 * achievement values are restored from player prefs. NotifyAction raises the counter and every
 * achievement bound to that action, saves, then reports. ResetValues zeroes the achievements that
 * have a given policy. Both the enum order and the table order are part of the saved data, so
 * reordering either changes what old saves map to.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class AchievementManager {
	
	/// <summary>
	/// Counters are saved under each member's integer value, so inserting or reordering members
	/// remaps saved counts.
	/// </summary>
	public enum ActionType {
		TutorialFinished,
		ShipSunk,
		ScoreShared,
		AnchorUsed,
		TitleTapped,
		LevelReached,
		Purchuase,
		ContinuesUsed,
		CreditsWatched,
		DailyRewardClaimed,
		InstructionRead,
		GameFinished,
	}

	public enum ResetPolicy {
		Never,
		BeforeGame
	}
	
	/// <summary>
	/// One table entry. NotifyAction clamps Value to TargetValue, and the two together give the
	/// reported percentage.
	/// </summary>
	public class Achievement {
		
		public int Id;
		
		public string IdAndroid;
		public string IdiOS;
		
		public ActionType Action;
		/// <summary>
		/// With Never, Value mirrors the lifetime action counter. With BeforeGame, Value only
		/// accumulates since the last ResetValues call for that policy.
		/// </summary>
		public ResetPolicy Reset = ResetPolicy.Never;
		public int Value;
		
		public int TargetValue = 1;
		
		public int LastSendValue = -1;
		
		/// <summary>
		/// When true, the achievement is reported on every matching action, not only on completion.
		/// Every table entry keeps this default.
		/// </summary>
		public bool SendPartialFinished = true;
		
		public override string ToString ()
		{
			return string.Format ("[Achievement id={0}, Action={1}, Target={2}, Value={3}]", Id, Action, TargetValue, Value);
		}

	}
	
	private const string ACTION_COUNTER_KEY = "achievement_manager_action_counter";
	private const string ACHIEVEMENT_KEY = "achievement_manager_achievements";
	
	private static AchievementManager instance;
	
	/// <summary>
	/// Created on first access, and Initialize runs exactly then, loading the saved state.
	/// </summary>
	public static AchievementManager Instance { 
		get {
			if (instance == null)
			{
				instance = new AchievementManager();
				instance.Initialize();
			}
			return instance;
		}
	}

	/// <summary>
	/// Keys are the enum's integer as a string (ShipSunk is stored as "1") and are read back with
	/// int.Parse.
	/// </summary>
	private ActionCounter<ActionType> actionCounter = new ActionCounter<ActionType>(type => ((int)type).ToString(), s => (ActionType)int.Parse(s));
	
	/// <summary>
	/// Each entry's Id is its array index, set in InitAchievementsID, and the save records that
	/// index, so entries must keep their positions. The first entry sets no Action and so listens
	/// to TutorialFinished, the enum's default value.
	/// </summary>
	private Achievement[] achievements = new Achievement[]{
		new Achievement(){ IdAndroid = "CgkIwKL_pOsCEAIQBA", IdiOS = "com.oblenex.warshipsolo.achievement.01" },

		new Achievement(){ Action = ActionType.ShipSunk, IdAndroid = "CgkIwKL_pOsCEAIQCQ", IdiOS = "com.oblenex.warshipsolo.achievement.02", TargetValue = 25, Reset = ResetPolicy.BeforeGame },
		new Achievement(){ Action = ActionType.ShipSunk, IdAndroid = "CgkIwKL_pOsCEAIQCg", IdiOS = "com.oblenex.warshipsolo.achievement.03", TargetValue = 60, Reset = ResetPolicy.BeforeGame },
		new Achievement(){ Action = ActionType.ShipSunk, IdAndroid = "CgkIwKL_pOsCEAIQCw", IdiOS = "com.oblenex.warshipsolo.achievement.04", TargetValue = 100, Reset = ResetPolicy.BeforeGame },
		new Achievement(){ Action = ActionType.ShipSunk, IdAndroid = "CgkIwKL_pOsCEAIQDA", IdiOS = "com.oblenex.warshipsolo.achievement.05", TargetValue = 200, Reset = ResetPolicy.BeforeGame },
		
		new Achievement(){ Action = ActionType.ScoreShared, IdAndroid = "CgkIwKL_pOsCEAIQEQ", IdiOS = "com.oblenex.warshipsolo.achievement.06", TargetValue = 1 }, 
		
		new Achievement(){ Action = ActionType.AnchorUsed, IdAndroid = "CgkIwKL_pOsCEAIQDQ", IdiOS = "com.oblenex.warshipsolo.achievement.07", TargetValue = 3 }, 
		new Achievement(){ Action = ActionType.AnchorUsed, IdAndroid = "CgkIwKL_pOsCEAIQDg", IdiOS = "com.oblenex.warshipsolo.achievement.08", TargetValue = 10 }, 
		new Achievement(){ Action = ActionType.AnchorUsed, IdAndroid = "CgkIwKL_pOsCEAIQDw", IdiOS = "com.oblenex.warshipsolo.achievement.09", TargetValue = 25 }, 
		new Achievement(){ Action = ActionType.AnchorUsed, IdAndroid = null, IdiOS = "com.oblenex.warshipsolo.achievement.10", TargetValue = 50 }, 
		
		new Achievement(){ Action = ActionType.TitleTapped, IdAndroid = "CgkIwKL_pOsCEAIQBQ", IdiOS = "com.oblenex.warshipsolo.achievement.11", TargetValue = 1 }, 
		
		new Achievement(){ Action = ActionType.LevelReached, IdAndroid = "CgkIwKL_pOsCEAIQEg", IdiOS = "com.oblenex.warshipsolo.achievement.12", TargetValue = 5, Reset = ResetPolicy.BeforeGame }, 
		new Achievement(){ Action = ActionType.LevelReached, IdAndroid = "CgkIwKL_pOsCEAIQEw", IdiOS = "com.oblenex.warshipsolo.achievement.13", TargetValue = 20, Reset = ResetPolicy.BeforeGame }, 
		new Achievement(){ Action = ActionType.LevelReached, IdAndroid = "CgkIwKL_pOsCEAIQFA", IdiOS = "com.oblenex.warshipsolo.achievement.14", TargetValue = 50, Reset = ResetPolicy.BeforeGame }, 
		new Achievement(){ Action = ActionType.LevelReached, IdAndroid = "CgkIwKL_pOsCEAIQFQ", IdiOS = "com.oblenex.warshipsolo.achievement.15", TargetValue = 75, Reset = ResetPolicy.BeforeGame }, 

		new Achievement(){ Action = ActionType.Purchuase, IdAndroid = "CgkIwKL_pOsCEAIQBg", IdiOS = "com.oblenex.warshipsolo.achievement.16", TargetValue = 1 }, 
		
		new Achievement(){ Action = ActionType.ContinuesUsed, IdAndroid = "CgkIwKL_pOsCEAIQFg", IdiOS = "com.oblenex.warshipsolo.achievement.17", TargetValue = 10 }, 
		new Achievement(){ Action = ActionType.ContinuesUsed, IdAndroid = "CgkIwKL_pOsCEAIQFw", IdiOS = "com.oblenex.warshipsolo.achievement.18", TargetValue = 30 }, 
		new Achievement(){ Action = ActionType.ContinuesUsed, IdAndroid = "CgkIwKL_pOsCEAIQGA", IdiOS = "com.oblenex.warshipsolo.achievement.19", TargetValue = 75 }, 
		new Achievement(){ Action = ActionType.ContinuesUsed, IdAndroid = "CgkIwKL_pOsCEAIQGQ", IdiOS = "com.oblenex.warshipsolo.achievement.20", TargetValue = 150 }, 
		
		new Achievement(){ Action = ActionType.CreditsWatched, IdAndroid = "CgkIwKL_pOsCEAIQBw", IdiOS = "com.oblenex.warshipsolo.achievement.21", TargetValue = 1 }, 
		
		new Achievement(){ Action = ActionType.DailyRewardClaimed, IdAndroid = "CgkIwKL_pOsCEAIQGg", IdiOS = "com.oblenex.warshipsolo.achievement.22", TargetValue = 1 }, 
		new Achievement(){ Action = ActionType.DailyRewardClaimed, IdAndroid = "CgkIwKL_pOsCEAIQGw", IdiOS = "com.oblenex.warshipsolo.achievement.23", TargetValue = 7 }, 
		new Achievement(){ Action = ActionType.DailyRewardClaimed, IdAndroid = "CgkIwKL_pOsCEAIQHA", IdiOS = "com.oblenex.warshipsolo.achievement.24", TargetValue = 14 }, 
		new Achievement(){ Action = ActionType.DailyRewardClaimed, IdAndroid = "CgkIwKL_pOsCEAIQHQ", IdiOS = "com.oblenex.warshipsolo.achievement.25", TargetValue = 30 }, 
		
		new Achievement(){ Action = ActionType.InstructionRead, IdAndroid = "CgkIwKL_pOsCEAIQCA", IdiOS = "com.oblenex.warshipsolo.achievement.26", TargetValue = 1 }, 
		
		new Achievement(){ Action = ActionType.GameFinished, IdAndroid = "CgkIwKL_pOsCEAIQHg", IdiOS = "com.oblenex.warshipsolo.achievement.27", TargetValue = 10 }, 
		new Achievement(){ Action = ActionType.GameFinished, IdAndroid = "CgkIwKL_pOsCEAIQHw", IdiOS = "com.oblenex.warshipsolo.achievement.28", TargetValue = 100 }, 
		new Achievement(){ Action = ActionType.GameFinished, IdAndroid = "CgkIwKL_pOsCEAIQIA", IdiOS = "com.oblenex.warshipsolo.achievement.29", TargetValue = 500 }, 
		new Achievement(){ Action = ActionType.GameFinished, IdAndroid = "CgkIwKL_pOsCEAIQIQ", IdiOS = "com.oblenex.warshipsolo.achievement.30", TargetValue = 1000 }, 
	};

	/// <summary>
	/// The action counter always grows by count, and then each achievement with this action is
	/// updated. Example: the ShipSunk counter is 20 and count is 3, so it becomes 23; a BeforeGame
	/// entry at 22 with target 25 reaches 25 and is reported as 100.
	/// </summary>
	public void NotifyAction(ActionType action, int count = 1)
	{
		int counter = actionCounter.GetValue(action);
		int newCounter = counter + count;
		actionCounter.SetValue(action, newCounter);
		
		List<Achievement> achievementsToSend = new List<Achievement>();
		bool hasChanges = false;
		
		for (int i = 0; i < achievements.Length; i++) {
			if (achievements[i].Action != action) {
				continue;
			}

			var a = achievements[i];

			int valueBefore = a.Value;
			// This is per-game progress; for Never entries it is overwritten just below.
			a.Value += count;

			if(a.Reset == ResetPolicy.Never) {
				// Lifetime entries take the whole counter. For example, an AnchorUsed counter of 3
				// completes the target-3 entry even if its Value lagged behind.
				a.Value = newCounter;
			}

			// Clamping keeps the reported percentage from passing 100.
			if(a.Value > a.TargetValue) {
				a.Value = a.TargetValue;
			}

			if(a.Value == a.TargetValue || a.SendPartialFinished)
			{
				achievementsToSend.Add(a);
			}

			// Only a real change triggers a save, so an entry already clamped at its target does
			// not cause one.
			if (a.Value != valueBefore) {
				hasChanges = true;
			}
		}
		
		// The counter is saved on every call, but achievement values only when one changed;
		// reports go out after both saves.
		SaveCounter();
		if(hasChanges) {
			SaveAchievementValues();
		}

		for (int i = 0; i < achievementsToSend.Count; i++) {
			SendAchievement(achievementsToSend[i]);
		}
	}

	/// <summary>
	/// Nothing is saved here, so the zeroed values reach storage only when a later NotifyAction
	/// saves.
	/// </summary>
	public void ResetValues(ResetPolicy reset)
	{
		for (int i = 0; i < achievements.Length; i++) {
			if(achievements[i].Reset == reset)
			{
				achievements[i].Value = 0;
			}
		}
	}
	
	/// <summary>
	/// The body is empty, but calling it through Instance is enough to trigger creation and
	/// loading.
	/// </summary>
	public void Preload() {}
	
	/// <summary>
	/// Ids must be assigned before the values load, because loaded records identify their entry by
	/// that index.
	/// </summary>
	private void Initialize() {	
		// Unity's Game Center call that shows the system banner when an achievement completes.
		UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		
		InitAchievementsID();
		LoadInitialCounterValues();
		LoadInitAchievementValues();
	}

	private void InitAchievementsID() {
		for(int i = 0; i < achievements.Length; i++) {
			achievements[i].Id = i;	
		}
	}

	private void SaveCounter() {
		UserPlayerPrefs.SetLongString(ACTION_COUNTER_KEY, actionCounter.Serialize());
		UserPlayerPrefs.Save();
	}

	private void LoadInitialCounterValues()
	{
		if(UserPlayerPrefs.HasKey(ACTION_COUNTER_KEY))
		{
			string data = UserPlayerPrefs.GetLongString(ACTION_COUNTER_KEY);
			actionCounter.Deserialize(data);
		}
	}

	/// <summary>
	/// Each record has the form "id,value,target" (for example "3,60,100"), and the whole array
	/// goes through StringEncoder as one long string.
	/// </summary>
	private void SaveAchievementValues() {
		string[] results = new string[achievements.Length];
		for (int i = 0; i < achievements.Length; ++i) {
			results[i] = achievements[i].Id +"," + achievements[i].Value +"," + achievements[i].TargetValue;
		}
		
		string encoded = StringEncoder.EncodeStringArray(results);
		UserPlayerPrefs.SetLongString(ACHIEVEMENT_KEY, encoded);
		UserPlayerPrefs.Save();
	}

	/// <summary>
	/// Each record must hold three integers and an id inside the table; otherwise int.Parse or the
	/// array index throws. The value is restored, and the saved target goes into LastSendValue.
	/// </summary>
	private void LoadInitAchievementValues() {
		if(UserPlayerPrefs.HasKey(ACHIEVEMENT_KEY))
		{
			string encoded = UserPlayerPrefs.GetLongString(ACHIEVEMENT_KEY);
			string[] results = StringEncoder.DecodeStringArray(encoded);

			for (int i = 0; i < results.Length; i++) {
				string[] s = results[i].Split(new char[]{','});
				
				int achievementId = int.Parse(s[0]);
				int achievementValue = int.Parse(s[1]);
				int achievementTarget = int.Parse(s[2]);
				
				achievements[achievementId].Value = achievementValue;
				achievements[achievementId].LastSendValue = achievementTarget;
			}
		}
	}

	/// <summary>
	/// Only IdAndroid is read, and entries whose id is null are not reported. Example: Value 10
	/// with TargetValue 25 gives 40.0, passed on as 40; fractions truncate, so 1 of 3 gives 33.
	/// </summary>
	private void SendAchievement(Achievement achievement)
	{
		string achievementId = null;
		
		achievementId = achievement.IdAndroid;

		if(achievementId != null)
		{
			float value = (100f * achievement.Value) / achievement.TargetValue;
			
			BfSoloSocial.ReportProgress((int)value, achievementId);
		}

	}

}
