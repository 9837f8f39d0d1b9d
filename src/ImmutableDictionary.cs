using System.Collections.Generic;

/// <summary>
/// A read-only view over a dictionary: what is added to the dictionary later shows through it.
/// </summary>
public class ImmutableDictionary<TKey, TValue>
{
	private readonly Dictionary<TKey, TValue> dictionary;

	public ImmutableDictionary(Dictionary<TKey, TValue> dictionary)
	{
		this.dictionary = dictionary;
	}

	public TValue this[TKey key]
	{
		get { return dictionary[key]; }
	}

	public bool ContainsKey(TKey key)
	{
		return dictionary.ContainsKey(key);
	}
}
