/// <summary>
/// Input layers, numbered 1 to 3: Menu, Game and Help.
/// </summary>
public enum InputLayer
{
    Menu = 1,
    Game = 2,
    Help = 3
}
