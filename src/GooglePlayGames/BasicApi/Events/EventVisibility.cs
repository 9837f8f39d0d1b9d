namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// The visibility of an event.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Starts at 1, so 0 names no visibility.
        /// </summary>
        Hidden = 1,
        Revealed = 2
    }
}
