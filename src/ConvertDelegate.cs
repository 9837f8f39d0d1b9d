/// <summary>
/// Callback type that turns a TInput value into a TOutput value.
/// </summary>
public delegate TOutput ConvertDelegate<TInput, TOutput>(TInput input);
