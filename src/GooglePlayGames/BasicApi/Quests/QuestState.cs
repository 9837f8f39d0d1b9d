namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// The state of a quest. The quest will be in a terminal state (Completed/Expired/Failed) when
    /// it's no longer available for users to interact with.
    /// </summary>
    public enum QuestState
    {
        /// <summary>
        /// Completed, Expired and Failed (4 to 6) are the terminal states, so a check for value
        /// &gt;= Completed catches all three.
        /// </summary>
        Upcoming = 1,
        Open = 2,
        Accepted = 3,
        Completed = 4,
        Expired = 5,
        Failed = 6
    }
}
