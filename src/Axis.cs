/// <summary>
/// Names the three spatial axes X, Y and Z.
/// </summary>
public enum Axis
{
    X,
    Y,
    Z,
}
