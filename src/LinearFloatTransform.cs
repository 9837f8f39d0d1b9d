using UnityEngine;

/// <summary>
/// Moves a float property of the object's T component toward the target at a constant velocity
/// (units per second); finished when it reaches the target.
/// </summary>
public abstract class LinearFloatTransform<T> : ITransform where T : Component
{
	private readonly float target;
	private readonly float velocity;
	private readonly ConvertDelegate<T, float> getValue;
	private readonly ActionDelegate<T, float> setValue;
	private T component;

	protected LinearFloatTransform(float target, float velocity, ConvertDelegate<T, float> getValue, ActionDelegate<T, float> setValue)
	{
		this.target = target;
		this.velocity = velocity;
		this.getValue = getValue;
		this.setValue = setValue;
	}

	public void Begin(GameObject obj)
	{
		component = obj.GetComponent<T>();
	}

	/// <summary>
	/// Reads the value each frame, so changes made by others meanwhile are kept.
	/// </summary>
	public float Advance(GameObject obj, float deltaTime)
	{
		float value = getValue(component);
		float distance = Mathf.Abs(target - value);
		if(distance <= velocity * deltaTime)
		{
			setValue(component, target);
			return deltaTime - distance / velocity;
		}
		setValue(component, value + Mathf.Sign(target - value) * velocity * deltaTime);
		return -1f;
	}
}
