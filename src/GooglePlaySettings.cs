/// <summary>
/// String constants for the package name, three leaderboards and five achievements; because they
/// are const, their values are copied into calling code at compile time, so changing one needs the
/// callers recompiled.
/// </summary>
public static class GooglePlaySettings
{
	public const string achievement_secret_achievement_5 = "YOUR_ACHIEVEMENT_5_ID";
	public const string package_name = "com.telralixgames.warshipsolo";
	public const string leaderboard_ships_sunk = "YOUR_LEADERBOARD_SHIPS_SUNK_ID";
	public const string achievement_secret_achievement_4 = "YOUR_ACHIEVEMENT_4_ID";
	public const string leaderboard_best_score = "YOUR_LEADERBOARD_BEST_SCORE_ID";
	public const string achievement_secret_achievement_1 = "YOUR_ACHIEVEMENT_1_ID";
	public const string achievement_secret_achievement_2 = "YOUR_ACHIEVEMENT_2_ID";
	public const string achievement_secret_achievement_3 = "YOUR_ACHIEVEMENT_3_ID";
	public const string leaderboard_level_reached = "YOUR_LEADERBOARD_LEVEL_REACHED_ID";
}
