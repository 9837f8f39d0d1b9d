/// <summary>
/// Choices for values outside a range: hold constant or extrapolate linearly.
/// </summary>
public enum ExtrapolationMode
{
    ConstantsValue,
    LinearExtrapolation,
}
