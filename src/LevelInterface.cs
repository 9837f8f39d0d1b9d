using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton that gives the shipped levels (Resources/Levels: a "LevelID Difficulty" line, then one
/// line a row, '#' ship and '.' water, and a blank line after each level).
/// </summary>
public class LevelInterface : MonoBehaviour
{
	private static LevelInterface instance;

	private List<Level> levels;

	public static LevelInterface Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(LevelInterface)) as LevelInterface;
			}
			return instance;
		}
	}

	/// <summary>
	/// A random level of the difficulty, or of the highest difficulty below it when there is none.
	/// </summary>
	public Level GetLevelForDifficulty(int difficulty)
	{
		if(levels == null)
		{
			Load();
		}
		int best = -1;
		foreach(Level level in levels)
		{
			if(level.Difficulty <= difficulty && level.Difficulty > best)
			{
				best = level.Difficulty;
			}
		}
		List<Level> found = levels.FindAll(delegate(Level level) { return level.Difficulty == best; });
		return found[Random.Range(0, found.Count)];
	}

	private void Load()
	{
		levels = new List<Level>();
		List<string> rows = new List<string>();
		string[] header = null;
		foreach(string line in (((TextAsset)Resources.Load("Levels")).text + "\n").Split('\n'))
		{
			string row = line.Trim();
			if(row.Length > 0)
			{
				if(header == null)
				{
					header = row.Split(' ');
				}
				else
				{
					rows.Add(row);
				}
				continue;
			}
			if(header != null)
			{
				Level level = new Level();
				level.LevelID = int.Parse(header[0]);
				level.Difficulty = int.Parse(header[1]);
				level.LevelData = new bool[rows.Count, rows[0].Length];
				for(int r = 0; r < rows.Count; r++)
				{
					for(int c = 0; c < rows[r].Length; c++)
					{
						level.LevelData[r, c] = rows[r][c] == '#';
					}
				}
				levels.Add(level);
			}
			header = null;
			rows.Clear();
		}
	}
}
