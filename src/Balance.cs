using System;
using System.Collections.Generic;

/// <summary>
/// The game's balance values; the field defaults are the ones the game ships with. Times are in seconds;
/// an ad frequency N shows the ad on every Nth view (0 never) and the lower priority wins.
/// </summary>
[Serializable]
public class Balance
{
	public int LivesStartAmount = 5;
	public int LivesMaxAmount = 5;
	public int LivesRegenTime = 600;

	public int ContinuesPack1Amount = 5;
	public int LivesPack1Amount = 5;
	public int SlowPack1Amount = 5;

	public float ContinuesDecisionTime = 10f;

	public int DailyRewardRefreshTime = 86400;
	public int DailyRewardDay1Continues = 0;
	public int DailyRewardDay1Lives = 1;
	public int DailyRewardDay1Anchors = 1;
	public int DailyRewardDay2Continues = 1;
	public int DailyRewardDay2Lives = 1;
	public int DailyRewardDay2Anchors = 1;
	public int DailyRewardDay3Continues = 1;
	public int DailyRewardDay3Lives = 2;
	public int DailyRewardDay3Anchors = 1;
	public int DailyRewardDay4Continues = 2;
	public int DailyRewardDay4Lives = 2;
	public int DailyRewardDay4Anchors = 2;
	public int DailyRewardDay5Continues = 3;
	public int DailyRewardDay5Lives = 3;
	public int DailyRewardDay5Anchors = 3;

	public int AdInterstitialStartupFrequency = 1;
	public int AdInterstitialSummaryFrequency = 3;
	public int AdVideoStartupFrequency = 0;
	public int AdVideoSummaryFrequency = 5;
	public int AdInterstitialPriority = 2;
	public int AdVideoPriority = 1;

	/// <summary>
	/// How many continues, and how many lives, video ads may give in one day.
	/// </summary>
	public int ContinuesByVideoAdDailyLimit = 3;
	public int LifesByVideoAdDailyLimit = 3;

	public List<VipPack> VipPacks = new List<VipPack>
	{
		new VipPack(5, 5, 5, 7 * 86400),
		new VipPack(15, 15, 15, 30 * 86400),
		new VipPack(40, 40, 40, 90 * 86400)
	};

	/// <summary>
	/// A level's time, a time freeze's length, the continues of one game and the continues video ads may give in one game.
	/// </summary>
	public float GameTime = 30f;
	public float TimeFreezeTime = 5f;
	public int ContinuesPerSession = 3;
	public int ContinuesByVideoAdSessionLimit = 1;
}
