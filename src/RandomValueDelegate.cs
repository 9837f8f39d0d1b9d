/// <summary>
/// Parameterless callback type that returns an int random value.
/// </summary>
public delegate int RandomValueDelegate();
