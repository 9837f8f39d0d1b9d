/// <summary>
/// One shipped level: its board ([row, column], true is a ship cell) and its difficulty.
/// </summary>
public class Level
{
	public int LevelID;
	public int Difficulty;
	public bool[,] LevelData;
}
