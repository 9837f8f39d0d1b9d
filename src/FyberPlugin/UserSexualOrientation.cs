namespace FyberPlugin
{
    /// <summary>
    /// Sexual orientation choices a user profile can report, ending with unknown.
    /// </summary>
    public enum UserSexualOrientation
    {
        straight,
        bisexual,
        gay,
        unknown
    }
}
