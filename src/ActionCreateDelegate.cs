/// <summary>
/// Factory callback types that return TOutput from zero to four inputs, with TOutput always the
/// first type parameter.
/// </summary>
public delegate TOutput ActionCreateDelegate<TOutput>();

public delegate TOutput ActionCreateDelegate<TOutput, T>(T input);

public delegate TOutput ActionCreateDelegate<TOutput, T1, T2>(T1 input1, T2 input2);

public delegate TOutput ActionCreateDelegate<TOutput, T1, T2, T3>(T1 input1, T2 input2, T3 input3);

public delegate TOutput ActionCreateDelegate<TOutput, T1, T2, T3, T4>(T1 input1, T2 input2, T3 input3, T4 input4);
