namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Conflict resolver.
    ///
    /// </summary>
    public interface IConflictResolver
    {
        /// <summary>
        /// Call to determine which version of saved game to use when there are
        /// conflicts between different saves.
        /// </summary>
        /// <param name="chosenMetadata">Chosen metadata.</param>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }
}
