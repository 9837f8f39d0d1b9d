/*
 * Runs the timed grid-tapping game. OnLoad hooks input and loads a level, AnimateShow slides the
 * grid in, and AfterShowAnimation starts the session. Each press maps to a grid cell. A losing
 * press or an expired timer leads to Loose, which offers a continue or ends the game; a solved
 * grid awards points and animates into the next level of the same session. The pauseTimer property
 * keeps the session's pause state in step with its flag, so setting that property is how the game
 * pauses and resumes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ST;

public class GameMenu : BfSoloMenu
{
    /// <summary>
    /// Filled lazily by Instance from the menu registry.
    /// </summary>
    static GameMenu instance;
    GameSession session;
	/// <summary>
	/// Backing field; set pauseTimer instead so the session is paused or resumed as well.
	/// </summary>
	bool _pauseTimer = false;
    bool pauseTimer
    {
        get
        {
            return _pauseTimer;
        }
        set
        {
            _pauseTimer = value;
            if (_pauseTimer)
                session.PauseSession();
            else
                session.ResumeSession();
        }
    }
    /// <summary>
    /// Set by a press start and cleared by OnReload, LoadLevel, Loose and EndGame. OnMove acts only
    /// while it is true, so a drag counts only after a fresh press.
    /// </summary>
    bool pressedDuringThisGame = false;

    /// <summary>
    /// While the warning is on, Update counts timeToPulse down, and Pulse resets it to 0.6 s, so
    /// the freezer button jumps every 0.6 s.
    /// </summary>
    bool timeWarning = false;
    float timeToPulse = 0;

    // Menu elements
    public GameGrid GridGraphic;
    public Camera GameCamera;
	public Button TimerFreezerButton;
    public GameTimerProgress Timer;
    public GameObject GuiPart;
    public GameObject ScoreIcon;
    public tk2dTextMesh LevelText;
    public tk2dTextMesh ScoreText;
    public tk2dTextMesh BestScoreText;
    public tk2dTextMesh[] ActiveScoreTexts;
    public tk2dTextMesh[] NonactiveScoreTexts;
    public tk2dTextMesh LooseText;

    /// <summary>
    /// Resolved on first access from the GameMenu entry in MainMenuManager and then cached.
    /// </summary>
    public static GameMenu Instance
    {
        get
        {
			if( instance == null )
			{
                instance = MainMenuManager.Instance.Menus["GameMenu"].EventCallback as GameMenu;
            }

            return instance;
        }
    }

    /// <summary>
    /// Passed as the amount of the GameFinished achievement action.
    /// </summary>
    int gameFinishMultiplier = 1;

	public void Update() 
	{
        // Gameplay advances only while this menu is on top, not animating and not paused. Dialogs,
        // transitions and loss handling stop it by covering the menu or by setting pauseTimer.
        if (MenuManager.IsTopMenu && !IsDuringAnimation && !pauseTimer)
        {
            // GUI update
            TimerFreezerButton.SetProgress(session.GetFreezePercent());

            float timeToEndGame = session.GetTimeToEndGame();
            // Loose sets pauseTimer, so later frames skip this block and a timeout triggers Loose
            // only once.
            if (timeToEndGame <= 0)
                Loose(true);
            else
                RefreshTimeWarning();

            ScoreText.text = TextHelper.ValueTo3GroupedString(session.GetPoints());
            LevelText.text = session.GetMissionNumber().ToString();

            UpdateTimerGUI();

            if (timeWarning)
            {
                timeToPulse -= Time.deltaTime;
                if (timeToPulse <= 0)
                    Pulse();
            }
        }
	}

	public override void OnLoad()
	{
        base.OnLoad();

        GridGraphic.gameObject.SetActive(true);

        // These subscriptions are paired with the removals in OnUnload.
        InputManager.Instance.delegateOnPressStarted[InputLayer.Game] += OnPress;
        InputManager.Instance.delegateOnPressMoved[InputLayer.Game] += OnMove;

        // Creates a fresh session; the session itself starts only in AfterShowAnimation once the
        // slide-in ends.
        LoadLevel(true);
        BlockInput = false;
	}

    public override void OnReload()
    {
        pressedDuringThisGame = false;
        BlockInput = false;
    }

    public override void OnBecomeTopMenu(string previousTopMenuName)
    {
        base.OnBecomeTopMenu(previousTopMenuName);
        BfSoloMenuHelper.CacheVideoAds("continueScreen");
    }

    public override void OnUnload()
    {
        InputManager.Instance.delegateOnPressStarted[InputLayer.Game] -= OnPress;
        InputManager.Instance.delegateOnPressMoved[InputLayer.Game] -= OnMove;

        GridGraphic.gameObject.SetActive(false);
        StopTimeWarning();
    }

    public override void OnMenuEvent(MenuElement element, MenuEvent evt)
    {
		if( element == TimerFreezerButton && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
		{
            AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.AnchorUsed, 1);

			// The button stays disabled while a freeze runs. The callback passed to FreezeTimer
			// re-checks the warning and re-enables the button only if freezers remain.
			UserInterface.Instance.TimeFreezers--;
            TimerFreezerButton.SetState(Button.State.Nonactive);
            StopTimeWarning();

            session.FreezeTimer(delegate()
            {
                RefreshTimeWarning();
                if (UserInterface.Instance.TimeFreezers > 0)
                {
                    TimerFreezerButton.SetState(Button.State.Normal);
                }

                SwrveManager.ReportEvent(SwrveManager.Events.GameplaySlowUse, new Dictionary<string, string> { { "level", session.GetMissionNumber().ToString() } });
            });
		}
    }

    public override void OnUncaughtEvent(MenuEvent evt)
    {
        // Back pauses the game and hides the grid text while a confirmation dialog is open. Either
        // answer restores both, and Yes then ends the game.
        if (evt.Type == MenuEventType.Back)
        {
            BlockInput = true;
            pauseTimer = true;
            GridGraphic.SetTextVisible(false);
            StopTimeWarning();

            BfSoloDialogWindow.Show(LanguageManager.Instance.Text[50], LanguageManager.Instance.Text[51], delegate (BfSoloDialogWindow.DialogButton button)
            {
                BlockInput = false;
                pauseTimer = false;
                GridGraphic.SetTextVisible(true);

                if (button == BfSoloDialogWindow.DialogButton.Yes)
                {
                    Debug.LogError("koniec");
                    EndGame();
                }
            });
        }
    }

    public override void AnimateShow(ActionDelegate onFinish)
    {
        // The grid starts 4 units to the right and moves back to its stored position over 0.45 s,
        // eased by the y value of the Bezier curve. onFinish runs when the move ends.
        Vector3 pos = GridGraphic.transform.position;
        GridGraphic.transform.position += new Vector3(4, 0, 0);

        BezierIntepolation2D bezier = new BezierIntepolation2D(
            new Vector2(0, 0),
            new Vector2(0.5f, 0.8f),
            new Vector2(0.9f, 0.96f),
            new Vector2(1, 1)
        );

        TransformManagerHelper.MoveTo(GridGraphic.gameObject, pos, 0.45f, false, delegate(float t) 
            { 
                return bezier.GetValue(t).y;
            }, onFinish);

        GridGraphic.AnimateShow();
    }

    public override void AfterShowAnimation() 
    {
        StartGame(true);
    }

    /// <summary>
    /// With newSession true, a new session is created and achievement values are reset. With false,
    /// the session keeps its points and continues and only gets a new random level and a reset
    /// timer. The timer GUI is refreshed here only for a new session, because AnimateNextLevel
    /// fills the bar itself.
    /// </summary>
    public void LoadLevel(bool newSession)
    {
        if (newSession)
        {
            session = new GameSession();
            AchievementManager.Instance.ResetValues(AchievementManager.ResetPolicy.BeforeGame);
        }

        session.LoadRandomLevel();
        session.ResetTimer();
        GridGraphic.SetData(session.Grid);

        if (newSession)
            TimerFreezerButton.SetProgress(0);

        pressedDuringThisGame = false;

		if( UserInterface.Instance.TimeFreezers > 0 )
			TimerFreezerButton.SetState( Button.State.Normal );
		else
			TimerFreezerButton.SetState( Button.State.Nonactive );

        ScoreText.text = TextHelper.ValueTo3GroupedString(session.GetPoints());
        LevelText.text = session.GetMissionNumber().ToString();
        
        BfSoloMenuHelper.InitBestScoreText(BestScoreText, ScoreIcon);

        if (newSession)
            UpdateTimerGUI();

        StopTimeWarning();

        AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.LevelReached, 1);
    }

    public void StartGame(bool newSession)
    {
        if (newSession)
        {
            session.StartSession();
            UserInterface.Instance.Lifes.OnGameStarted();
        }

        session.PlayBackgroundMusic();
        BlockInput = false;
        pauseTimer = false;
    }

    public void ClearGame()
    {
        GridGraphic.SetData(null);
    }

    /// <summary>
    /// Only the first touch of a multi-touch press is used.
    /// </summary>
    void OnPress(Press[] p)
    {
        if (BlockInput)
            return;

        pressedDuringThisGame = true;
        OnPress(p[0].position);
    }

    void OnMove(Press[] p)
    {
        if (BlockInput)
            return;

        if (pressedDuringThisGame)
            OnPress(p[0].position);
    }

    /// <summary>
    /// GetCellFromPress yields negative coordinates for presses outside the grid. The checks run in
    /// order: loss, solved, hit, sink. A press that solves the grid scores through the solved
    /// branch, not the hit or sink branch. Each scoring press calls AddPoints with the mission
    /// number; at mission 7 it passes 7.
    /// </summary>
    void OnPress(Vector2 screenPosition)
    {
        int x;
        int y;

        GridGraphic.GetCellFromPress(GameCamera, screenPosition, out x, out y);

        if (x >= 0 && y >= 0)
        {
            GameGrid.PressResult result = GridGraphic.OnCellPressed(x, y);

            if (result.GameLoose)
            {
                SoundManager.Instance.PlaySfx("sfx_miss");
                Loose(false);
            }
            else if (session.Grid.IsSolved())
            {
                // Input and the timer stay off during the transition until StartGame(false)
                // re-enables both.
                BlockInput = true;

                session.AddPoints(session.GetMissionNumber());
                session.IncreaseSinkCount();
                session.IncreaseHitCount(1);
                AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.ShipSunk, 1);

                pauseTimer = true;
                SoundManager.Instance.PlaySfx("sfx_hit", 0.5f);

                session.EndLevel();

                AnimateNextLevel(delegate()
                {
                    LoadLevel(false);
                },
                delegate()
                {
                    StartGame(false);
                });
            }
            else if (result.Hit)
            {
                SoundManager.Instance.ChangeVolume("sfx_hit", 0.5f, 0);
                SoundManager.Instance.PlaySfx("sfx_hit", 0.5f);
                session.AddPoints(session.GetMissionNumber());
                session.IncreaseHitCount(1);
            }
            else if (result.Sink)
            {
                SoundManager.Instance.PlaySfx("sfx_hit", 0.5f);
                session.AddPoints(session.GetMissionNumber());
                session.IncreaseSinkCount();
                session.IncreaseHitCount(1);
                AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.ShipSunk, 1);
            }
        }
    }

    /// <summary>
    /// After 0.1 s, the grid slides 5 units left with a cubic ease-in, jumps 5 units to the right,
    /// and onLoad loads the next level while it is off-screen. It then eases back over 0.4 s and
    /// onFinish restarts play. At the same time the timer bar refills over 0.8 s and the freezer
    /// progress drains over 0.5 s.
    /// </summary>
    void AnimateNextLevel(ActionDelegate onLoad, ActionDelegate onFinish)
    {
        GridGraphic.AnimateSolve();

        // Grid moving
        Scheduler.Instance.AddTask(0.1f, delegate()
        {
            Vector3 initPosition = GridGraphic.transform.position;
            Vector3 shift = new Vector3(5, 0, 0);
            TransformManagerHelper.MoveTo(GridGraphic.gameObject, initPosition - shift, 0.4f, false, delegate(float t) 
            { 
                return t * t * t;
            }, delegate() 
            {
                GridGraphic.transform.position = initPosition + shift;

                if (onLoad != null)
                    onLoad();

                TransformManagerHelper.MoveTo(GridGraphic.gameObject, initPosition, 0.4f, false, delegate(float t2) 
                { 
                    // -t²+2t is an ease-out that reaches 1 at t=1 with zero slope; the same curve
                    // is used for the other scale-ups.
                    return -t2 * t2 + 2 * t2;
                }, onFinish);
            });

            TransformManagerHelper.AnimateFloat(Timer.GetPercent(), 1.0f, 0.8f, delegate(float t) 
            { 
                Timer.SetPercent(t);
            });


            TransformManagerHelper.AnimateFloat(TimerFreezerButton.GetProgress(), 0.0f, 0.5f, delegate(float t) 
            { 
                TimerFreezerButton.SetProgress(t);
            });
        });

        // Level text
        Vector3 curScale = LevelText.transform.localScale;
        // The level number grows to three times its size in 0.2 s and shrinks back in 0.3 s. Its
        // text is refreshed from the session when the enlarge step ends.
        LinearScaleTransformParam scale1 = new LinearScaleTransformParam(3.0f * curScale, 0.2f, delegate(float t)
            {
                return -t * t + 2 * t;
            });

        LinearScaleTransformParam scale2 = new LinearScaleTransformParam(curScale, 0.3f, delegate(float t)
            {
                return t * t;
            });

        TransformManager.Instance.AddTransform(LevelText.gameObject, delegate(int id, GameObject obj, ITransform transform, TransformEventType t)
            {
                if (t == TransformEventType.OnTransformEnd && transform == scale1)
                {
                    LevelText.text = session.GetMissionNumber().ToString();
                }
            }, 
            scale1, scale2);
    }

    /// <summary>
    /// The bar shows remaining time as a fraction of full time; for example, 20 of 60 s gives
    /// 0.333. The three multiplier slots show active text up to the multiplier: with multiplier 2,
    /// slots 0 and 1 are active and slot 2 is inactive. Both text arrays need at least three
    /// entries.
    /// </summary>
    void UpdateTimerGUI()
    {
        float timeToEndGame = session.GetTimeToEndGame();
        Timer.SetPercent(timeToEndGame / session.GetFullGameTime());

        for (int i = 0; i < 3; i++)
        {
            int multiplier = session.GetPointMultiplier();
            ActiveScoreTexts[i].gameObject.SetActive(i + 1 <= multiplier);
            NonactiveScoreTexts[i].gameObject.SetActive(i + 1 > multiplier);
        }
    }

	/// <summary>
	/// Freezes play and shows the loss text scaling up over 0.35 s, holding for 0.4 s and shrinking
	/// over 0.35 s before it is hidden. A separate 1.0 s task then ends the game if no continues
	/// remain, or opens ContinueMenu.
	/// </summary>
	void Loose(bool timeOut)
	{
        StopTimeWarning();

        pauseTimer = true;
        BlockInput = true;
        pressedDuringThisGame = false;
        session.PauseSession();

        LooseText.gameObject.SetActive(true);

        LooseText.text = timeOut ? LanguageManager.Instance.Text[21] : LanguageManager.Instance.Text[22];
        LooseText.transform.localScale = Vector3.zero;
        FontReplace.Replace(LooseText);

        LinearScaleTransformParam enlarge = new LinearScaleTransformParam(Vector3.one, 0.35f, delegate(float t)
            {
                return -t * t + 2 * t;
            });

        Wait wait = new Wait(0.4f);

        LinearScaleTransformParam lower = new LinearScaleTransformParam(Vector3.zero, 0.35f, delegate(float t)
            {
                return -t * t + 2 * t;
            });

        TransformManager.Instance.AddTransform(LooseText.gameObject, delegate(int id, GameObject obj, ITransform transform, TransformEventType t)
        {
            if (t == TransformEventType.OnListFinished)
            {
                LooseText.gameObject.SetActive(false);
            }
        }, enlarge, wait, lower);

        Scheduler.Instance.AddTask(1.0f, delegate()
        {
            if (session.GetContinueCount() <= 0)
            {
                EndGame();
            }
            else
            {
                ContinueMenu.Show(session, timeOut, delegate(ContinueMenu.Result result)
                {
                    // The session is resumed before either branch runs.
                    session.ResumeSession();
                    
                    if (result == ContinueMenu.Result.EndGame)
					{
						EndGame();
					}
					else // ContinueClicked
					{
						// Restart game
						BlockInput = false;
						pauseTimer = false;

						// A continue spends one continue and refills the timer while keeping the
						// current grid, points and mission.
						session.UseContinue();
						session.ResetTimer();

						if (UserInterface.Instance.TimeFreezers > 0)
							TimerFreezerButton.SetState(Button.State.Normal);

                        RefreshTimeWarning();
					}
                });
            }
        });
    }

	/// <summary>
	/// Reports the finished game, stops the timer and hands the session to Summary.
	/// </summary>
	void EndGame()
	{
        AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.GameFinished, gameFinishMultiplier);

		pauseTimer = true;
        pressedDuringThisGame = false;
        session.EndSession();

        Summary.Show(session);
        session.PlaySummaryMusic();
	}

    /// <summary>
    /// The warning starts when less than a third of the full time remains, it is not already on, no
    /// freeze is in progress (freeze percent below 0.01) and at least one freezer is owned. With 60
    /// s full time, it starts below 20 s.
    /// </summary>
    void RefreshTimeWarning()
    {
        if (session.GetTimeToEndGame() < session.GetFullGameTime() / 3 && !timeWarning && session.GetFreezePercent() < 0.01f && UserInterface.Instance.TimeFreezers > 0)
        {
            StartTimeWarning();
        }
    }

    void StartTimeWarning()
    {
        // The first pulse comes after 0.6 s; the clock sound loops until StopTimeWarning.
        timeToPulse = 0.6f;
        timeWarning = true;
        SoundManager.Instance.PlaySound("sfx_clock", true);
    }

    void StopTimeWarning()
    {
        timeWarning = false;
        SoundManager.Instance.StopSound("sfx_clock");
    }

    void Pulse()
    {
        timeToPulse = 0.6f;
        
        BfSoloMenuHelper.Jump(TimerFreezerButton, 
            1.1f, 
            0.0f, 
            0.0f,
            null);
    }
}
