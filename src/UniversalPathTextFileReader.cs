/*
 * Looks for a file in each directory from FileHelper.GetDefaultAdditionlResourcesPaths, in order,
 * and reads the first one found to the end in one synchronous call. onFinish then gets (true,
 * contents); a null onFinish is skipped.
 */
using System.IO;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

/// <summary>
/// UniversalPathTextFileReader reads file contents from one of available directories.
/// </summary>
public static class UniversalPathTextFileReader
{	
	public static void ReadFileFromAllAvailableDestinations(string fileName, FileReadDelegate onFinish)
	{	
		string[] paths = FileHelper.GetDefaultAdditionlResourcesPaths();
		for(int i=0; i<paths.Length; i++)
		{
			string filePath = Path.Combine(paths[i], fileName);
			FileInfo info = new FileInfo(filePath);
			if(info != null && info.Exists)
			{
				StreamReader rdr = new StreamReader(filePath);
				string contents = rdr.ReadToEnd();
				rdr.Close();
				
				if(onFinish != null)
				{
					onFinish(true, contents);
				}
				
				return;
			}							
		}
		
		// Reached only when no directory holds the file, so the callback gets (false, null).
		if(onFinish != null)
		{
			onFinish(false, null);	
		}
	}
	
	public delegate void FileReadDelegate(bool success, string contents);
}
