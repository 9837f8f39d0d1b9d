/// <summary>
/// Callback type that maps a slider value, given a min and max, to a constrained float.
/// </summary>
public delegate float SliderConstraintDelegate(float value, float min, float max);
