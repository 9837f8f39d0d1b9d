using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A loading overlay held by owners: Show(owner, number, text) shows executor number, Hide(owner) lets go.
/// Input is blocked until every owner has called Hide.
/// </summary>
public class Loading : MonoBehaviour
{
	private static Loading instance;

	public LoadingExecutor[] Executors;

	private readonly Dictionary<object, int> owners = new Dictionary<object, int>();

	public static Loading Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(Loading)) as Loading;
			}
			return instance;
		}
	}

	/// <summary>
	/// True while some owner holds the loading of the scene's Loading.
	/// </summary>
	public static bool IsBlocking
	{
		get { return Instance != null && Instance.owners.Count > 0; }
	}

	public void Show(object owner, int number, string text)
	{
		if(owners.ContainsKey(owner))
		{
			return;
		}
		bool first = !owners.ContainsValue(number);
		owners[owner] = number;
		if(first && number < Executors.Length)
		{
			Executors[number].Show(text);
		}
	}

	public void Hide(object owner)
	{
		int number;
		if(!owners.TryGetValue(owner, out number))
		{
			return;
		}
		owners.Remove(owner);
		if(!owners.ContainsValue(number) && number < Executors.Length)
		{
			Executors[number].Hide();
		}
	}
}
