namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// The result of a Quest's acceptance. 
    /// </summary>
    public enum QuestAcceptStatus
    {
        /// <summary>
        /// Success is 0, so an unassigned status reads as Success.
        /// </summary>
        Success = 0,
        BadInput = 1,
        InternalError = 2,

        // Error when user is not authenticated
        NotAuthorized = 3,

        // Datasourced based API timeout
        Timeout = 4,

        // The quest can no longer be accepted (i.e. is not currently in the
        // state that allows it to be accepted)
        QuestNoLongerAvailable = 5,

        // The quest has not yet started.
        QuestNotStarted = 6
    }
}
