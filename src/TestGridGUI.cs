/*
 * A test screen that shows a Grid as one button per cell, plus a status line. Start builds a
 * random grid and LoadRandomLevel loads a level's data into it; both then rebuild the buttons
 * through RecreateGrid. RefreshGrid only recomputes the grid and does not rebuild the buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TestGridGUI : MonoBehaviour {
	
	public Grid GameGrid;
	
	public GameObject ButtonPrefab;

	public List<TestGridButtonGUI> Buttons;
	
	public static TestGridGUI Instance;

	public Text GridStatusText;

	private int levelId;

	void Awake()
	{
		Instance = this;
	}
	
	void Start () {
		GameGrid = Grid.CreateRandomGrid();
		GameGrid.Update();
		RecreateGrid();
	}

	void Update()
	{
		// Rebuilt every frame, so the solved state and ship count shown are always current.
		GridStatusText.text =
			"Grid solved:"+ GameGrid.IsSolved()+ ", levelId:"+ levelId +" ships:"+ 
				GameGrid.Ships.Count;
	}


	public void RecreateGrid()
	{
		// The old buttons are destroyed before a new list replaces the old one.
		if(Buttons!=null)
		for(int i = 0; i <Buttons.Count; i++)
		{
			Destroy(Buttons[i].gameObject);
		}
		
		Buttons =new List<TestGridButtonGUI>();
		
		// One button is created per cell, with dimension 0 as the outer loop and dimension 1 as
		// the inner; this creation order becomes the child order under this object.
		for(int j = 0; j <GameGrid.Cells.GetLength(0); j++)
			for(int k = 0; k < GameGrid.Cells.GetLength(1); k++)
			{
				var o = CreateButtonObject(transform);
				var script = o.GetComponent<TestGridButtonGUI>();
				script.ButtonCell = GameGrid.Cells[j,k];
				Buttons.Add(script);
			}
	}
	
	public void LoadRandomLevel()
	{
		int difficultyCount = 20;
		// The integer Range excludes its maximum, so the difficulty runs from 0 to 19.
		int difficulty = UnityEngine.Random.Range(0, difficultyCount);
		Level level = LevelInterface.Instance.GetLevelForDifficulty(difficulty);
		levelId = level.LevelID;
		GameGrid.SetData(level.LevelData);
		
		RecreateGrid();
	}

	private GameObject CreateButtonObject(Transform parent)
	{
		GameObject o = Instantiate(ButtonPrefab);
		o.transform.SetParent(parent);
		return o;
	}

	public void RefreshGrid()
	{
		GameGrid.Update();
	}

	
	public void PrintGrid()
	{
		Debug.LogError(GameGrid.ToString());
	}
}
