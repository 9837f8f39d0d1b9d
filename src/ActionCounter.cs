using System.Collections.Generic;

/// <summary>
/// Counts actions by key (0 for a key never set). Serialize packs the counts with StringEncoder as
/// key, count pairs, the keys written and read back through the two converters.
/// </summary>
public class ActionCounter<T>
{
	private readonly Dictionary<T, int> values = new Dictionary<T, int>();
	private readonly ConvertDelegate<T, string> keyToString;
	private readonly ConvertDelegate<string, T> stringToKey;

	public ActionCounter(ConvertDelegate<T, string> keyToString, ConvertDelegate<string, T> stringToKey)
	{
		this.keyToString = keyToString;
		this.stringToKey = stringToKey;
	}

	public int GetValue(T key)
	{
		int value;
		return values.TryGetValue(key, out value) ? value : 0;
	}

	public void SetValue(T key, int value)
	{
		values[key] = value;
	}

	public string Serialize()
	{
		var parts = new List<string>();
		foreach(KeyValuePair<T, int> pair in values)
		{
			parts.Add(keyToString(pair.Key));
			parts.Add(pair.Value.ToString());
		}
		return StringEncoder.EncodeStringArray(parts.ToArray());
	}

	/// <summary>
	/// Replaces the counts with the serialized ones.
	/// </summary>
	public void Deserialize(string data)
	{
		values.Clear();
		string[] parts = StringEncoder.DecodeStringArray(data);
		for(int i = 0; i + 1 < parts.Length; i += 2)
		{
			values[stringToKey(parts[i])] = int.Parse(parts[i + 1]);
		}
	}
}
