/// <summary>
/// Callback type that accepts a T value to store.
/// </summary>
public delegate void ValueSettter<T>(T value);
