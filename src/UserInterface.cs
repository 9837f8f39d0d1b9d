using System;
using UnityEngine;

/// <summary>
/// Scene singleton for the player's saved profile: every value is written to UserPlayerPrefs when set,
/// so it outlives the process. The tutorial counts as finished from page 8 on.
/// </summary>
public class UserInterface : MonoBehaviour
{
	private static UserInterface instance;

	private LifeCounter lifes;

	public static UserInterface Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(UserInterface)) as UserInterface;
			}
			return instance;
		}
	}

	/// <summary>
	/// Made on first use, from the saved lives.
	/// </summary>
	public LifeCounter Lifes
	{
		get
		{
			if(lifes == null)
			{
				lifes = new LifeCounter();
			}
			return lifes;
		}
	}

	public int TopScore
	{
		get { return UserPlayerPrefs.GetInt("TopScore", 0); }
		set { SetInt("TopScore", value); }
	}

	public int LastScore
	{
		get { return UserPlayerPrefs.GetInt("LastScore", 0); }
		set { SetInt("LastScore", value); }
	}

	public int StartupCount
	{
		get { return UserPlayerPrefs.GetInt("StartupCount", 0); }
		set { SetInt("StartupCount", value); }
	}

	public int LastTutorialPage
	{
		get { return UserPlayerPrefs.GetInt("LastTutorialPage", 0); }
		set { SetInt("LastTutorialPage", value); }
	}

	public bool IsTutorialFinished
	{
		get { return LastTutorialPage >= 8; }
	}

	public bool SoundEnabled
	{
		get { return UserPlayerPrefs.GetBool("SoundEnabled", true); }
		set
		{
			UserPlayerPrefs.SetBool("SoundEnabled", value);
			UserPlayerPrefs.Save();
		}
	}

	public int TimeFreezers
	{
		get { return UserPlayerPrefs.GetInt("TimeFreezers", 0); }
		set { SetInt("TimeFreezers", value); }
	}

	public int Continues
	{
		get { return UserPlayerPrefs.GetInt("Continues", 0); }
		set { SetInt("Continues", value); }
	}

	/// <summary>
	/// -1 while no daily reward was ever claimed.
	/// </summary>
	public int LastDailyRewardIndex
	{
		get { return UserPlayerPrefs.GetInt("LastDailyRewardIndex", -1); }
		set { SetInt("LastDailyRewardIndex", value); }
	}

	public DateTime LastDailyRewardClaimTime
	{
		get { return UserPlayerPrefs.HasKey("LastDailyRewardClaimTime") ? UserPlayerPrefs.GetDateTime("LastDailyRewardClaimTime") : DateTime.MinValue; }
		set
		{
			UserPlayerPrefs.SetDateTime("LastDailyRewardClaimTime", value);
			UserPlayerPrefs.Save();
		}
	}

	/// <summary>
	/// The video-ad limits count per day of server time (Balance's daily limits).
	/// </summary>
	public bool IsContinuesByVideoAdLimitHit()
	{
		return GetTodayCount("ContinuesByVideoAd") >= BalanceInterface.Instance.GetBalance().ContinuesByVideoAdDailyLimit;
	}

	public void IncContinuesAddedByVideoAdCounter()
	{
		IncTodayCount("ContinuesByVideoAd");
	}

	public bool IsLifeByVideoAdLimitHit()
	{
		return GetTodayCount("LifesByVideoAd") >= BalanceInterface.Instance.GetBalance().LifesByVideoAdDailyLimit;
	}

	public void IncLifesAddedByVideoAdCounter()
	{
		IncTodayCount("LifesByVideoAd");
	}

	/// <summary>
	/// Turns ads off for the pack's time, added to what is left of an earlier pack.
	/// </summary>
	public void SetVipPack(VipPack pack)
	{
		DateTime now = ServerScheduler.Instance.GetSynchronizedTime();
		UserPlayerPrefs.SetDateTime("AdsOffUntil", now.Add(GetAdsOffTimeLeft()).AddSeconds(pack.AdDisableTime));
		UserPlayerPrefs.Save();
	}

	public bool IsVipPackActive()
	{
		return GetAdsOffTimeLeft() > TimeSpan.Zero;
	}

	public TimeSpan GetAdsOffTimeLeft()
	{
		if(!UserPlayerPrefs.HasKey("AdsOffUntil"))
		{
			return TimeSpan.Zero;
		}
		TimeSpan left = UserPlayerPrefs.GetDateTime("AdsOffUntil").Subtract(ServerScheduler.Instance.GetSynchronizedTime());
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}

	private static void SetInt(string key, int value)
	{
		UserPlayerPrefs.SetInt(key, value);
		UserPlayerPrefs.Save();
	}

	private static int Today()
	{
		return (int)(ServerScheduler.Instance.GetSynchronizedTime().Ticks / TimeSpan.TicksPerDay);
	}

	private static int GetTodayCount(string key)
	{
		return UserPlayerPrefs.GetInt(key + "Day", 0) == Today() ? UserPlayerPrefs.GetInt(key, 0) : 0;
	}

	private static void IncTodayCount(string key)
	{
		int count = GetTodayCount(key) + 1;
		UserPlayerPrefs.SetInt(key + "Day", Today());
		SetInt(key, count);
	}
}
