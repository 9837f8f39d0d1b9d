namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Conflict callback. This will be called when there's a conflict that needs to be
    /// manually resolved by the user. The callback should determine which of the conflicting
    /// saved games should be used as the source of truth, and call the
    /// ChooseMetadata method of the resolver.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver,
                                               ISavedGameMetadata original,
                                               byte[] originalData,
                                               ISavedGameMetadata unmerged,
                                               byte[] unmergedData);
}
