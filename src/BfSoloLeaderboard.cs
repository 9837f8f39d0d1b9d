/*
 * Holds the fixed platform IDs of three leaderboards: best score, sunk ships and level reached.
 */
using UnityEngine;

public static class BfSoloLeaderboard {

	public static string BestScoreID {
		get {
			return "CgkIwKL_pOsCEAIQAQ";
		}
	}

	public static string SunkShipsID {
		get {
			return "CgkIwKL_pOsCEAIQAw";
		}
	}

	public static string LevelReachedID {
		get {
			return "CgkIwKL_pOsCEAIQAg";
		}
	}

}
