using UnityEngine;

/// <summary>
/// A curve in space: the point for a parameter.
/// </summary>
public abstract class MathFunction3D
{
	public abstract Vector3 GetValue(float t);
}
