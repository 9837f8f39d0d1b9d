namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// The result of claiming a quest milestone.
    /// </summary>
    public enum QuestClaimMilestoneStatus
    {
        /// <summary>
        /// Values 0 to 4 carry the same names and numbers as QuestAcceptStatus.
        /// </summary>
        Success = 0,

        BadInput = 1,

        InternalError = 2,

        // Error when user is not authenticated
        NotAuthorized = 3,

        /// <summary>
        /// Datasourced based API timeout.
        /// </summary>
        Timeout = 4,

        /// <summary>
        /// Values 5 and 6 are specific to milestone claims.
        /// </summary>
        MilestoneAlreadyClaimed = 5,

        MilestoneClaimFailed = 6
    }
}
