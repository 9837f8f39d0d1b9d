/// <summary>
/// Parameterless callback type that answers with a bool.
/// </summary>
public delegate bool BoolDelegate();
