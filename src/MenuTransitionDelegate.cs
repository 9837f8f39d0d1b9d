/// <summary>
/// Callback type that receives the names of a menu transition's source and destination.
/// </summary>
public delegate void MenuTransitionDelegate(string source, string destination);
