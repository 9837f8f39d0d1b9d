using UnityEngine;

/// <summary>
/// One step of an animation that TransformManager runs on an object.
/// </summary>
public interface ITransform
{
	/// <summary>
	/// Called when the step begins: takes the start values from the object.
	/// </summary>
	void Begin(GameObject obj);

	/// <summary>
	/// Advances the step by deltaTime. Returns the part of deltaTime left after the step's end
	/// (0 or more: the step is finished, at its target), or a negative value while it still runs.
	/// </summary>
	float Advance(GameObject obj, float deltaTime);
}
