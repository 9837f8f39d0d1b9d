using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

/// <summary>
/// File utilities of the remote files: resource folders, reading, temporary names and unzipping.
/// </summary>
public static class FileHelper
{
	/// <summary>
	/// The folders that hold resources beyond the build: downloaded files and unpacked bundled files.
	/// Plain paths, read as files and, on this runtime, as WWW addresses.
	/// </summary>
	public static string[] GetDefaultAdditionlResourcesPaths()
	{
		string data = Application.persistentDataPath;
		return new string[] { data, Path.Combine(data, "BUNDLED") };
	}

	public static string ReadAllText(string path)
	{
		return File.ReadAllText(path);
	}

	/// <summary>
	/// The full path of a file that does not exist yet in the directory.
	/// </summary>
	public static string GetUniqueFileName(string directory)
	{
		string path;
		do
		{
			path = Path.Combine(directory, Path.GetRandomFileName());
		}
		while(File.Exists(path));
		return path;
	}

	/// <summary>
	/// Extracts one entry of the zip to the target file; diskSpaceEnough turns false when writing it fails.
	/// </summary>
	public static void UnzipFile(string zipFilePath, string entryName, string targetFilePath, out bool diskSpaceEnough, out string errorMessage)
	{
		diskSpaceEnough = true;
		errorMessage = string.Empty;
		using(var zip = new ZipFile(zipFilePath))
		{
			ZipEntry entry = zip.GetEntry(entryName);
			if(entry == null)
			{
				throw new FileNotFoundException("No entry " + entryName + " in " + zipFilePath);
			}
			try
			{
				using(Stream input = zip.GetInputStream(entry))
				using(FileStream output = File.Create(targetFilePath))
				{
					input.CopyTo(output);
				}
			}
			catch(IOException e)
			{
				diskSpaceEnough = false;
				errorMessage = e.Message;
			}
		}
	}
}
