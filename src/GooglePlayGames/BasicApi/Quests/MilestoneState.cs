namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// The state of a milestone. Milestones from with stages that fail or expire will be
    /// in a terminal state (Claimed or Locked).
    /// </summary>
    public enum MilestoneState
    {
        /// <summary>
        /// Claimed (4) is one of the terminal states named above. Zero is not a member.
        /// </summary>
        NotStarted = 1,
        NotCompleted = 2,
        CompletedNotClaimed = 3,
        Claimed = 4
    }
}
