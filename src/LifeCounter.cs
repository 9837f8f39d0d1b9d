/*
 * Tracks the player's lives, with timed regeneration measured against server-synchronized time.
 * The count is held encrypted both in memory and in player prefs under "flc", and the time of the
 * next refill is stored under "nrt". Starting a game spends a life at once, but GetLifes counts it
 * back until the game ends. Update grants any refills that are due, clears or reschedules the
 * timer, and re-arms itself through a server task; much of the work waits for ServerScheduler to
 * synchronize.
 */
using System;
using UnityEngine;

public class LifeCounter {

	private const string STORAGE_SECRET = "<STORAGE_SECRET>";
	private const string MEMORY_SECRET = "<MEMORY_SECRET>";
	
	/// <summary>
	/// Every read decrypts and every write re-encrypts, so a += does both.
	/// </summary>
	private int fullLifesCount
	{ 
		get { return TelralixEncrypter.Decrypt(_fullLifesCount, MEMORY_SECRET); }
		set { _fullLifesCount = TelralixEncrypter.Encrypt(value, MEMORY_SECRET); }  
	}

	private int _fullLifesCount;
	private DateTime? nextLifeRefreshTime;
	
	private bool isDuringGame;

	public LifeCounter() {
		// When nothing is saved, the default is the encrypted start amount, so a first run gets
		// LivesStartAmount.
		fullLifesCount = TelralixEncrypter.Decrypt(UserPlayerPrefs.GetInt("flc", TelralixEncrypter.Encrypt(BalanceInterface.Instance.GetBalance().LivesStartAmount, STORAGE_SECRET)), STORAGE_SECRET);
		
		if (UserPlayerPrefs.HasKey("nrt")) {
			nextLifeRefreshTime = UserPlayerPrefs.GetDateTime("nrt");
			
			// Update(false) grants the refills that fell due while the game was closed.
			ServerScheduler.Instance.OnSynchronize(delegate {
				Update(false);
			});
		} else if (fullLifesCount < BalanceInterface.Instance.GetBalance().LivesStartAmount) {
			ServerScheduler.Instance.OnSynchronize(delegate {
				nextLifeRefreshTime = ServerScheduler.Instance.GetSynchronizedTime().AddSeconds(BalanceInterface.Instance.GetBalance().LivesRegenTime);
				Update(true);
			});
		}
	}

	public int GetLifes() {
		// The life spent in OnGameStarted is counted back while the game runs.
		return fullLifesCount + (isDuringGame ? 1 : 0);
	}
	
	public bool IsDuringRefresh() {
		// Returns false when lives are full, and during a game one below the maximum counts as
		// full. Example with a maximum of 5: during a game 4 counts as full, while outside a game
		// only 5 does.
		return !(isDuringGame && fullLifesCount >= BalanceInterface.Instance.GetBalance().LivesMaxAmount - 1 || !isDuringGame && fullLifesCount >= BalanceInterface.Instance.GetBalance().LivesMaxAmount);
	}
	
	public TimeSpan GetTimeToRefreshNextLife() {
		if (fullLifesCount == BalanceInterface.Instance.GetBalance().LivesMaxAmount || nextLifeRefreshTime == null) {
			return TimeSpan.Zero;
		}
		if (!ServerScheduler.Instance.IsTimeSynchronized()) {
			// Before synchronization, this reports one whole LivesRegenTime.
			return TimeSpan.FromSeconds(BalanceInterface.Instance.GetBalance().LivesRegenTime);
		}
		
		return nextLifeRefreshTime.Value.Subtract(ServerScheduler.Instance.GetSynchronizedTime());
	}
	
	public void OnGameStarted() {
		isDuringGame = true;

		// A full counter means no timer is running, so one has to be started after
		// synchronization.
		bool recalculateTime = fullLifesCount >= BalanceInterface.Instance.GetBalance().LivesMaxAmount;
		fullLifesCount = Math.Max(0, fullLifesCount - 1);

		Debug.LogError("Schedule push !!! lives: "+ (BalanceInterface.Instance.GetBalance().LivesMaxAmount -
		    fullLifesCount));
		// The delay covers every missing life. For example, regen 600 s, maximum 5 and count 3
		// give 1200 s.
		MainMenu.ScheduleLivesRegeneratedPush(BalanceInterface.Instance.GetBalance().LivesRegenTime *
		    (BalanceInterface.Instance.GetBalance().LivesMaxAmount - fullLifesCount));

		UserPlayerPrefs.SetInt("flc", TelralixEncrypter.Encrypt(fullLifesCount, STORAGE_SECRET));
		UserPlayerPrefs.Save();

		ServerScheduler.Instance.OnSynchronize(delegate {
			if (recalculateTime) { 
				nextLifeRefreshTime = ServerScheduler.Instance.GetSynchronizedTime().AddSeconds(BalanceInterface.Instance.GetBalance().LivesRegenTime);
			} 
			Update(true);
		});
	}

	public void OnGameFinished() {
		isDuringGame = false;
	}

	public void IncreaseLives(int count) {
		fullLifesCount += count;
		Update(true);
	}

	private void Update(bool saveToPlayerPrefs) {
		if (nextLifeRefreshTime != null) {
			// Each step advances the refresh time by exactly one period rather than restarting
			// from now, so partial time carries over. Example: next refill at 10:00, now 10:25,
			// regen 10 min, 2 of 5 lives; refills at 10:00, 10:10 and 10:20 bring the count to 5,
			// and the loop stops at the maximum.
			while (nextLifeRefreshTime.Value.CompareTo(ServerScheduler.Instance.GetSynchronizedTime()) <= 0 && fullLifesCount < BalanceInterface.Instance.GetBalance().LivesMaxAmount) {
				nextLifeRefreshTime = nextLifeRefreshTime.Value.AddSeconds(BalanceInterface.Instance.GetBalance().LivesRegenTime);
				fullLifesCount += 1;
			}
		}
		
		// Lives above the maximum (for example from IncreaseLives) are kept as they are; only the
		// timer is dropped.
		if (fullLifesCount >= BalanceInterface.Instance.GetBalance().LivesMaxAmount) {
			nextLifeRefreshTime = null;
		} else {
			if (nextLifeRefreshTime == null) {
				// Below the maximum with no refill running yet (e.g. the start amount is below it): one starts now.
				nextLifeRefreshTime = ServerScheduler.Instance.GetSynchronizedTime().AddSeconds(BalanceInterface.Instance.GetBalance().LivesRegenTime);
			}
			// Schedules itself again under the fixed task name "refresh_life".
			ServerScheduler.Instance.AddTask("refresh_life", nextLifeRefreshTime.Value, delegate {
				Update(true);
			});
		}
		
		if (saveToPlayerPrefs) {
			SaveToPlayerPrefs();
		}
	}

	private void SaveToPlayerPrefs() {
		UserPlayerPrefs.SetInt("flc", TelralixEncrypter.Encrypt(fullLifesCount, STORAGE_SECRET));
		// Removing the key stops the constructor from resuming a finished timer.
		if (nextLifeRefreshTime == null) {
			UserPlayerPrefs.DeleteKey("nrt");
		} else {
			UserPlayerPrefs.SetDateTime("nrt", nextLifeRefreshTime.Value);
		}

		UserPlayerPrefs.Save();
	}
}
