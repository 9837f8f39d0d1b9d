namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Determines how to resolve conflicting saved games.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        /// <summary>
        /// When this conflict resolution strategy is used, the platform will pick the
        /// metadata that has the longest playtime.
        /// </summary>
        UseLongestPlaytime = 0,
        /// <summary>
        /// When this conflict resolution strategy is used, the platform will pick the
        /// metadata that is the original version. In many cases, this will be
        /// the last saved data processed by the server.
        /// </summary>
        UseOriginal = 1,
        /// <summary>
        /// When this conflict resolution strategy is used, the platform will pick the
        /// metadata that is the unmerged version. In many cases, this will
        /// be the last save data processed by the local client.
        /// </summary>
        UseUnmerged = 2
    }
}
