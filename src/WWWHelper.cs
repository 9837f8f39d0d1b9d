/*
 * Loads a file through Unity's WWW, trying the bare file name first and then each directory in
 * turn. Requests run one at a time inside a coroutine started by CoroutineHelper. The first
 * request without an error goes to onFinish with true; if all fail, onFinish gets (false, null).
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public static class WWWHelper 
{
	private static GameObject gameObject;
	
	public delegate void WWWObtainedDelegate(bool success, WWW www);
	
	public static void GetWWW(string fileName, WWWObtainedDelegate onFinish)
	{
		GetWWW(fileName, FileHelper.GetDefaultAdditionlResourcesPaths(), onFinish);
	}
	
	public static void GetWWW(string fileName, string[] paths, WWWObtainedDelegate onFinish)
	{
		CoroutineHelper.StartCoroutine(DoGetWWW(fileName, paths, onFinish));
	}
	
	private static IEnumerator DoGetWWW(string fileName, string[] paths, WWWObtainedDelegate onFinish)
	{
		// Path.Combine with an empty first part returns fileName unchanged, so the bare name is
		// tried before any directory.
		paths = paths.Insert<string>(0, string.Empty);
		for(int i=0; i<paths.Length; i++)
		{
			string wwwAddress = Path.Combine(paths[i], fileName);
			WWW www = new WWW(wwwAddress);
			yield return www;
			
			if(www.error == null)
			{
				if(onFinish != null)
				{
					onFinish(true, www);
				}
				yield break;
			}
			// Only failed requests are disposed here; the successful one is handed to the callback
			// undisposed.
			www.Dispose();
		}
		
		if(onFinish != null)
		{
			onFinish(false, null);
		}
	}
}
