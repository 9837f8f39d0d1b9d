namespace ST
{
	/// <summary>
	/// Easing: maps the elapsed part of a step (0..1) to its progress (0 at the start, 1 at the end).
	/// </summary>
	public delegate float UnitFunction(float t);
}
