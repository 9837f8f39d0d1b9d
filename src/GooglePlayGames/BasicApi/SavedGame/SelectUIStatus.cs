namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Saved Game Select UI status.
    /// </summary>
	public enum SelectUIStatus
	{
		/// <summary>
		/// Both positive values are normal outcomes. Only the negative values are errors.
		/// </summary>
		SavedGameSelected = 1,
		UserClosedUI = 2,
		InternalError = -1,
		TimeoutError = -2,
		AuthenticationError = -3,
		BadInputError = -4
	}
}
