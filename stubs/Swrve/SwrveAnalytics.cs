// Stand-in for the Swrve analytics SDK: records and logs each event with its payload and logs user
// property updates; it serves no remote resources.
using System.Collections.Generic;
using UnityEngine;

public static class SwrveAnalytics
{
	/// <summary>
	/// Each event as its name followed by its payload's "key=value" pairs, in the order sent.
	/// </summary>
	public static readonly List<string> Events = new List<string>();

	public static void NamedEvent(string name, Dictionary<string, string> payload)
	{
		string text = name;
		if(payload != null)
		{
			foreach(KeyValuePair<string, string> pair in payload)
			{
				text += " " + pair.Key + "=" + pair.Value;
			}
		}
		Events.Add(text);
		Debug.Log("Swrve: " + text);
	}

	public static void UserUpdate(Dictionary<string, string> properties)
	{
		Debug.Log("Swrve: user properties updated");
	}

	/// <summary>
	/// The attributes of a remote resource; none are served here.
	/// </summary>
	public static Dictionary<string, string> GetResource(string name)
	{
		return new Dictionary<string, string>();
	}
}
