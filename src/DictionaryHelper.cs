using System.Collections.Generic;

public static class DictionaryHelper
{
	/// <summary>
	/// Adds the value, or overwrites the one the key already has.
	/// </summary>
	public static void SetValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
	{
		dictionary[key] = value;
	}
}
