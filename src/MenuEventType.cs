/// <summary>
/// Kinds of menu input event: press, release, move, back and special.
/// </summary>
public enum MenuEventType
{
    Press,
    Release,
    Move,
    Back,
    Special
}
