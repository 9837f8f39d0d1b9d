using UnityEngine;

/// <summary>
/// One game: levels played one after another at a rising mission number, the level timer, the score and
/// its multiplier, the continues and the counters. The timer runs on frames from StartSession to EndSession.
/// </summary>
public class GameSession
{
	public int AdSessionCounter;

	private Grid grid;
	private int missionNumber = 1;
	private int points;
	private int continueCount = BalanceInterface.Instance.GetBalance().ContinuesPerSession;
	private int sinkCount;
	private int hits;
	private float timeToEndGame;
	private float freezeTime;
	private float sessionTime;
	private bool paused;
	private int timerTaskId;
	private ActionDelegate onFreezeEnd;

	public Grid Grid
	{
		get { return grid; }
	}

	public void StartSession()
	{
		timerTaskId = Scheduler.Instance.AddPeriodicTask(0f, UpdateTimer);
	}

	/// <summary>
	/// Stops the timer, records the score as the last score (and the top score when higher) and ends the life's game.
	/// </summary>
	public void EndSession()
	{
		Scheduler.Instance.CancelTask(timerTaskId);
		UserInterface.Instance.LastScore = points;
		if(points > UserInterface.Instance.TopScore)
		{
			UserInterface.Instance.TopScore = points;
		}
		UserInterface.Instance.Lifes.OnGameFinished();
	}

	public void PauseSession()
	{
		paused = true;
	}

	public void ResumeSession()
	{
		paused = false;
	}

	/// <summary>
	/// A level of the difficulty that follows the mission number (mission 1 plays difficulty 0).
	/// </summary>
	public void LoadRandomLevel()
	{
		grid = new Grid();
		grid.SetData(LevelInterface.Instance.GetLevelForDifficulty(missionNumber - 1).LevelData);
	}

	public void EndLevel()
	{
		missionNumber++;
	}

	/// <summary>
	/// Fills the timer again; a running freeze ends with it.
	/// </summary>
	public void ResetTimer()
	{
		timeToEndGame = GetFullGameTime();
		if(freezeTime > 0f)
		{
			EndFreeze();
		}
	}

	/// <summary>
	/// Stops the timer for the balance's freeze time, then calls onFreezeEnd.
	/// </summary>
	public void FreezeTimer(ActionDelegate onFreezeEnd)
	{
		freezeTime = BalanceInterface.Instance.GetBalance().TimeFreezeTime;
		this.onFreezeEnd = onFreezeEnd;
	}

	public float GetTimeToEndGame()
	{
		return timeToEndGame;
	}

	public float GetFullGameTime()
	{
		return BalanceInterface.Instance.GetBalance().GameTime;
	}

	/// <summary>
	/// The part of the freeze still to run: 1 as it starts, 0 when no freeze runs.
	/// </summary>
	public float GetFreezePercent()
	{
		return freezeTime / BalanceInterface.Instance.GetBalance().TimeFreezeTime;
	}

	public int GetPoints()
	{
		return points;
	}

	/// <summary>
	/// Adds the points times the current multiplier.
	/// </summary>
	public void AddPoints(int value)
	{
		points += value * GetPointMultiplier();
	}

	public int GetMissionNumber()
	{
		return missionNumber;
	}

	/// <summary>
	/// 3 in the first third of the level time, 2 in the second, 1 in the last, as the markers beside the timer bar show.
	/// </summary>
	public int GetPointMultiplier()
	{
		return Mathf.CeilToInt(Mathf.Clamp(3f * timeToEndGame / GetFullGameTime(), 1f, 3f));
	}

	public int GetContinueCount()
	{
		return continueCount;
	}

	public void UseContinue()
	{
		continueCount--;
	}

	public int GetSinkCount()
	{
		return sinkCount;
	}

	public void IncreaseSinkCount()
	{
		sinkCount++;
	}

	public int GetHits()
	{
		return hits;
	}

	public void IncreaseHitCount(int count)
	{
		hits += count;
	}

	/// <summary>
	/// The time played, pauses left out.
	/// </summary>
	public float GetSessionTime()
	{
		return sessionTime;
	}

	public bool IsVideoSessionLimitReached()
	{
		return AdSessionCounter >= BalanceInterface.Instance.GetBalance().ContinuesByVideoAdSessionLimit;
	}

	public void PlayBackgroundMusic()
	{
		SoundManager.Instance.PlayMusic("music_gameplay_layer_1", 1, 3);
	}

	/// <summary>
	/// The summary plays the menu track (the code names no track of its own).
	/// </summary>
	public void PlaySummaryMusic()
	{
		SoundManager.Instance.PlayMusic("sfx_background", 1, 3);
	}

	/// <summary>
	/// The menu track goes on into the next menu.
	/// </summary>
	public void StopSummaryMusic()
	{
		SoundManager.Instance.PlayMusic("sfx_background", 1, 3);
	}

	private void UpdateTimer()
	{
		if(paused)
		{
			return;
		}
		sessionTime += Time.deltaTime;
		if(freezeTime <= 0f)
		{
			timeToEndGame = Mathf.Max(0f, timeToEndGame - Time.deltaTime);
		}
		else if((freezeTime -= Time.deltaTime) <= 0f)
		{
			EndFreeze();
		}
	}

	private void EndFreeze()
	{
		freezeTime = 0f;
		ActionDelegate callback = onFreezeEnd;
		onFreezeEnd = null;
		if(callback != null)
		{
			callback();
		}
	}
}
