/// <summary>
/// Parameterless callback type that returns a T value.
/// </summary>
public delegate T ValueGetter<T>();
