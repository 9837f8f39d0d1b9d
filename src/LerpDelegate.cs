/// <summary>
/// Callback type that blends two T values by a float time.
/// </summary>
public delegate T LerpDelegate<T>(T from, T to, float time);
