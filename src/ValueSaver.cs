using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one value per GameObject under named states (e.g. the colours of a menu shown and hidden).
/// </summary>
public class ValueSaver<T>
{
	private readonly ActionCreateDelegate<T, GameObject> getValue;
	private readonly ActionDelegate<GameObject, T> setValue;
	private readonly Dictionary<string, Dictionary<GameObject, T>> states = new Dictionary<string, Dictionary<GameObject, T>>();

	public ValueSaver(ActionCreateDelegate<T, GameObject> getValue, ActionDelegate<GameObject, T> setValue)
	{
		this.getValue = getValue;
		this.setValue = setValue;
	}

	/// <summary>
	/// Saves the current value of root and of each of its descendants (inactive ones too) under state.
	/// </summary>
	public void SaveRecursively(string state, GameObject root)
	{
		Dictionary<GameObject, T> values = GetState(state);
		foreach(Transform t in root.GetComponentsInChildren<Transform>(true))
		{
			values[t.gameObject] = getValue(t.gameObject);
		}
	}

	/// <summary>
	/// Saves under toState each value of fromState passed through convert.
	/// </summary>
	public void TransformAllValuesToOtherState(string fromState, string toState, ActionCreateDelegate<T, GameObject, T> convert)
	{
		Dictionary<GameObject, T> to = GetState(toState);
		foreach(KeyValuePair<GameObject, T> pair in new List<KeyValuePair<GameObject, T>>(GetState(fromState)))
		{
			to[pair.Key] = convert(pair.Key, pair.Value);
		}
	}

	private Dictionary<GameObject, T> GetState(string state)
	{
		Dictionary<GameObject, T> values;
		if(!states.TryGetValue(state, out values))
		{
			values = new Dictionary<GameObject, T>();
			states[state] = values;
		}
		return values;
	}
}
