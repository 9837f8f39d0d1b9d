/// <summary>
/// Callback type that reports whether an operation succeeded.
/// </summary>
public delegate void SuccessedDelegate(bool successed);
