/// <summary>
/// Callback type that receives an array of Press values.
/// </summary>
public delegate void PressDelegate(Press[] p);
