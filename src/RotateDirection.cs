/// <summary>
/// Rotation directions: clockwise or counterclockwise.
/// </summary>
public enum RotateDirection
{
    Clockwise,
    Counterclockwise
}
