/*
 * Tests of the board and session rules on a scene built by hand. The constructor puts the game's
 * singletons, a language manager and a GameMenu holding a perspective camera and a tilted GameGrid
 * under an inactive root. It then activates the root and runs one frame. Tests load Grid data into
 * the GameGrid, press cells and cast screen points onto the board. Others drive a GameSession
 * through Host frames to check the timer, pauses, freezes, the point multiplier, levels, continues
 * and what ending a session records in UserInterface.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GamePlayTests : EngineTest
{
	/// <summary>
	/// TutorialMenu's board: ships of 4 (row 0), 4 (column 4), 3 (column 0) and 2 (column 2) cells.
	/// </summary>
	private static readonly bool[,] TutorialBoard = { { true, true, true, true, false }, { false, false, false, false, true }, { true, false, true, false, true }, { true, false, true, false, true }, { true, false, false, false, true } };

	private readonly GameObject root;
	private readonly GameGrid board;
	private readonly Camera gameCamera;

	/// <summary>
	/// The game's singletons, and GameMenu's board seen through its perspective GameCamera, as the scene holds them.
	/// </summary>
	public GamePlayTests()
	{
		root = new GameObject("Scene");
		// Unity wakes components only on active objects, so the root stays inactive until fields
		// such as Clips and Initializer are set, and then all of them wake together.
		root.SetActive(false);
		foreach(Type t in new[] { typeof(Scheduler), typeof(TransformManager), typeof(SoundManager), typeof(ServerScheduler), typeof(UserInterface), typeof(BalanceInterface), typeof(LevelInterface), typeof(PushNotificationManager) })
		{
			new GameObject(t.Name, t).transform.parent = root.transform;
		}
		// The true argument includes inactive children, which is why the SoundManager can be found
		// before activation.
		root.GetComponentsInChildren<SoundManager>(true)[0].Clips = new AudioClip[0];
		var language = new GameObject("LanguageManager", typeof(BfSoloLanguageInitializer)).AddComponent<LanguageManager>();
		language.Initializer = language.GetComponent<BfSoloLanguageInitializer>();
		language.transform.parent = root.transform;
		var menu = new GameObject("GameMenu");
		menu.transform.parent = root.transform;
		gameCamera = new GameObject("GameCamera").AddComponent<Camera>();
		gameCamera.orthographic = false;
		gameCamera.transform.position = new Vector3(0f, 0f, -10f);
		gameCamera.transform.parent = menu.transform;
		board = new GameObject("GridGraphic").AddComponent<GameGrid>();
		board.transform.parent = menu.transform;
		board.transform.position = new Vector3(0.5f, 0.3f, 0f);
		// The board is off-center and tilted 35 degrees so that press tests need a real ray cast
		// onto its plane.
		board.transform.rotation = Quaternion.Euler(35f, 0f, 0f);
		root.SetActive(true);
		Host.RunFrame(0.02f);
	}

	private static Grid TutorialGrid()
	{
		var grid = new Grid();
		grid.SetData(TutorialBoard);
		return grid;
	}

	private string Text(string name)
	{
		// The row and column counts are child text meshes of the board, named RowCount_i and
		// ColumnCount_i.
		return board.transform.Find(name).GetComponent<tk2dTextMesh>().text;
	}

	[Fact]
	public void BoardFromDataHasItsShipsAndCountsAndIsSolvedOnlyWhenEveryShipCellIsHit()
	{
		Grid grid = TutorialGrid();
		Assert.Equal(new[] { 4, 4, 3, 2 }, grid.Ships.ConvertAll(s => s.Count).ToArray());
		board.SetData(grid);
		Assert.Equal("4 1 3 3 2", string.Join(" ", new[] { "RowCount_0", "RowCount_1", "RowCount_2", "RowCount_3", "RowCount_4" }.Select(Text)));
		Assert.Equal("4 1 3 1 4", string.Join(" ", new[] { "ColumnCount_0", "ColumnCount_1", "ColumnCount_2", "ColumnCount_3", "ColumnCount_4" }.Select(Text)));

		// 13 is the number of ship cells in TutorialBoard; the grid must stay unsolved until the
		// last one is pressed.
		int left = 13;
		for(int y = 0; y < 5; y++)
		{
			for(int x = 0; x < 5; x++)
			{
				if(TutorialBoard[y, x])
				{
					Assert.False(grid.IsSolved());
					board.OnCellPressed(x, y, true);
					left--;
				}
			}
		}
		Assert.Equal(0, left);
		Assert.True(grid.IsSolved());

		board.SetTextVisible(false);
		Assert.False(board.transform.Find("ColumnCount_4").gameObject.activeSelf);
		// Unity destroys objects at the end of a frame, so a frame has to run before the child
		// count drops to 0.
		board.SetData(null);
		Host.RunFrame(0.02f);
		Assert.Equal(0, board.transform.childCount);
	}

	[Fact]
	public void PressesHitSinkAndLoseAndTheScreenPointIsCastOntoTheTiltedBoard()
	{
		Grid grid = TutorialGrid();
		board.SetData(grid);
		int x, y;
		// Each cell's world position is projected to the screen and pressed back; cell names are
		// Cell_column_row.
		foreach(string cell in new[] { "3_1", "0_4", "4_0" })
		{
			Vector3 screen = gameCamera.WorldToScreenPoint(board.transform.Find("Cell_" + cell).position);
			board.GetCellFromPress(gameCamera, new Vector2(screen.x, screen.y), out x, out y);
			Assert.Equal(cell, x + "_" + y);
		}
		// A point that does not land on the board yields -1 for both coordinates.
		board.GetCellFromPress(gameCamera, new Vector2(360f, 1200f), out x, out y);
		Assert.Equal("-1_-1", x + "_" + y);

		// The row-0 ship has four cells: the first three presses hit and the fourth sinks it;
		// (4,0) is water and loses; pressing a cell again gives no flags.
		Assert.Equal("Hit", Result(board.OnCellPressed(0, 0)));
		Assert.Equal("Hit", Result(board.OnCellPressed(1, 0)));
		Assert.Equal("Hit", Result(board.OnCellPressed(2, 0)));
		Assert.Equal("Sink", Result(board.OnCellPressed(3, 0)));
		Assert.Equal("GameLoose", Result(board.OnCellPressed(4, 0)));
		Assert.Equal("", Result(board.OnCellPressed(0, 0)));
		// X marks a cell of a sunk ship, o a pressed water cell, # an unpressed ship cell and .
		// unpressed water, with one line per row.
		Assert.Equal("XXXXo\n....#\n#.#.#\n#.#.#\n#...#\n", grid.ToString());
		Assert.Equal(board.SunkColor, board.transform.Find("Cell_0_0").GetComponent<SpriteRenderer>().color);
	}

	/// <summary>
	/// A session as GameMenu starts it: a level, a full timer, the session and its life, the timer let run.
	/// </summary>
	private static GameSession StartSession()
	{
		var session = new GameSession();
		session.LoadRandomLevel();
		session.ResetTimer();
		session.StartSession();
		UserInterface.Instance.Lifes.OnGameStarted();
		session.ResumeSession();
		return session;
	}

	[Fact]
	public void TimerRunsWithFramesPausesFreezesAndSetsTheMultiplier()
	{
		// Six seconds of half-second frames take the full 30 s timer down to 24.
		GameSession session = StartSession();
		Host.RunSeconds(6f, 0.5f);
		Assert.Equal(24f, session.GetTimeToEndGame());
		session.AddPoints(2);

		// During the double pause the timer holds at 24 for five seconds; after two resumes it
		// runs again.
		session.PauseSession();
		session.PauseSession();
		Host.RunSeconds(5f, 0.5f);
		Assert.Equal(24f, session.GetTimeToEndGame());
		session.ResumeSession();
		session.ResumeSession();
		Host.RunSeconds(5f, 0.5f);
		Assert.Equal(2, session.GetPointMultiplier());
		session.AddPoints(2);

		int freezeEnds = 0;
		session.FreezeTimer(delegate { freezeEnds++; });
		Host.RunSeconds(2.5f, 0.5f);
		// A freeze stops the timer (it stays at 19), and 2.5 s giving a percent of 0.5 means a
		// 5-second freeze.
		Assert.Equal(new object[] { 19f, 0.5f, 0 }, new object[] { session.GetTimeToEndGame(), session.GetFreezePercent(), freezeEnds });
		Host.RunSeconds(3.5f, 0.5f);
		// 3.5 s more: 2.5 s finish the freeze, firing the callback once, and the remaining 1 s
		// brings 19 down to 18.
		Assert.Equal(new object[] { 18f, 0f, 1 }, new object[] { session.GetTimeToEndGame(), session.GetFreezePercent(), freezeEnds });

		Host.RunSeconds(9f, 0.5f);
		session.AddPoints(2);
		// Each AddPoints(2) was multiplied by 3, then 2, then 1, so the multiplier drops as the
		// session goes on.
		Assert.Equal(6 + 4 + 2, session.GetPoints());
		Host.RunSeconds(20f, 0.5f);
		// The timer stops at 0 rather than going negative; session time 46 = 6+5+2.5+3.5+9+20
		// counts frozen time and time after zero but not the 5 paused seconds.
		Assert.Equal(new object[] { 0f, 1, 46f }, new object[] { session.GetTimeToEndGame(), session.GetPointMultiplier(), session.GetSessionTime() });
	}

	[Fact]
	public void SolvedLevelsLeadOnContinuesRunOutAndTheEndRecordsTheScoreAndTheLife()
	{
		GameSession session = StartSession();
		Assert.Equal(5, UserInterface.Instance.Lifes.GetLifes());
		// Every ship cell is marked pressed directly, without going through GameGrid, to solve the
		// level.
		foreach(GridCell cell in session.Grid.Cells)
		{
			if(cell.IsShip)
			{
				cell.IsPressed = true;
				session.AddPoints(session.GetMissionNumber());
			}
		}
		Assert.True(session.Grid.IsSolved());
		session.EndLevel();
		session.LoadRandomLevel();
		// After EndLevel and LoadRandomLevel the mission is 2, and the grid matches the
		// difficulty-1 level.
		Assert.Equal(2, session.GetMissionNumber());
		Assert.False(session.Grid.IsSolved());
		var second = new Grid();
		second.SetData(LevelInterface.Instance.GetLevelForDifficulty(1).LevelData);
		Assert.Equal(second.ToString(), session.Grid.ToString());

		// A session starts with three continues, and each UseContinue takes one.
		for(int i = 3; i > 0; i--)
		{
			Assert.Equal(i, session.GetContinueCount());
			session.UseContinue();
		}
		Assert.Equal(0, session.GetContinueCount());
		Assert.False(session.IsVideoSessionLimitReached());
		session.AdSessionCounter++;
		// One more ad counted reaches the video limit.
		Assert.True(session.IsVideoSessionLimitReached());

		int points = session.GetPoints();
		Assert.True(points > 0);
		session.EndSession();
		Host.RunSeconds(1f, 0.5f);
		// After a second the session has recorded the last and top score, taken one life (5 to 4)
		// and refilled the timer to 30.
		Assert.Equal(new object[] { points, points, 4, 30f }, new object[] { UserInterface.Instance.LastScore, UserInterface.Instance.TopScore, UserInterface.Instance.Lifes.GetLifes(), session.GetTimeToEndGame() });

		StartSession().EndSession();
		// An empty session records 0 as the last score, keeps the higher top score and takes
		// another life.
		Assert.Equal(new object[] { 0, points, 3 }, new object[] { UserInterface.Instance.LastScore, UserInterface.Instance.TopScore, UserInterface.Instance.Lifes.GetLifes() });
	}

	[Fact]
	public void EveryDifficultyHasALevelAndTheTestViewMakesAButtonPerCell()
	{
		for(int difficulty = 0; difficulty < 20; difficulty++)
		{
			Level level = LevelInterface.Instance.GetLevelForDifficulty(difficulty);
			Assert.Equal(difficulty, level.Difficulty);
			var grid = new Grid();
			grid.SetData(level.LevelData);
			Assert.NotEmpty(grid.Ships);
		}
		// Difficulties above 19 are clamped to the highest level.
		Assert.Equal(19, LevelInterface.Instance.GetLevelForDifficulty(25).Difficulty);

		var view = new GameObject("TestGridGUI");
		view.SetActive(false);
		TestGridGUI gui = view.AddComponent<TestGridGUI>();
		// The prefab and status text are set while the view is inactive, before it wakes.
		gui.ButtonPrefab = new GameObject("Button", typeof(TestGridButtonGUI));
		gui.GridStatusText = new GameObject("Status").AddComponent<Text>();
		view.SetActive(true);
		Host.RunFrame(0.02f);
		Assert.Equal(gui.GameGrid.Cells.Length, gui.Buttons.Count);
		// Buttons are listed row by row, so cell [1, 2] sits at index GetLength(1) * 1 + 2.
		Assert.Same(gui.GameGrid.Cells[1, 2], gui.Buttons[gui.GameGrid.Cells.GetLength(1) + 2].ButtonCell);
		Assert.Equal("Grid solved:False, levelId:0 ships:" + gui.GameGrid.Ships.Count, gui.GridStatusText.text);

		gui.LoadRandomLevel();
		Host.RunFrame(0.02f);
		// After the frame only the new level's buttons remain, one child per cell.
		Assert.Equal(gui.GameGrid.Cells.Length, view.transform.childCount);
		Assert.Matches("^Grid solved:False, levelId:([1-9]|1[0-9]|20) ships:[1-9]", gui.GridStatusText.text);
	}

	private static string Result(GameGrid.PressResult r)
	{
		// The flag names are concatenated, so a press with no flags gives an empty string.
		return (r.GameLoose ? "GameLoose" : "") + (r.Hit ? "Hit" : "") + (r.Sink ? "Sink" : "");
	}
}
