/// <summary>
/// Void callback types that take zero to six arguments, told apart only by how many type parameters
/// each one declares.
/// </summary>
public delegate void ActionDelegate();

public delegate void ActionDelegate<T>(T input);

public delegate void ActionDelegate<T, U>(T input1, U input2);

public delegate void ActionDelegate<T, U, W>(T input1, U input2, W input3);

public delegate void ActionDelegate<T, U, W, X>(T input1, U input2, W input3, X input4);

public delegate void ActionDelegate<T, U, W, X, Y>(T input1, U input2, W input3, X input4, Y input5);

public delegate void ActionDelegate<T, U, W, X, Y, Z>(T input1, U input2, W input3, X input4, Y input5, Z input6);
