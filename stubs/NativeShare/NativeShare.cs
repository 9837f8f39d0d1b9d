// Stand-in for the native share plugin (the system share sheet): logs what is shared.
using UnityEngine;

public static class NativeShare
{
	public static void Share(string subject, string text)
	{
		Debug.Log("Share: " + subject + ": " + text);
	}
}
