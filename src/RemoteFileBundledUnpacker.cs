using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base class for downloaded resource file archivers.
/// </summary>
public abstract class RemoteFileBundledUnpacker
{
	public delegate string GetUnpackedPathDelegate(string fileName);

	public class Result
	{
		public RemoteFileError Error;
		public string ErrorMessage;
		public string ErrorFile;
		public List<string> Unpacked = new List<string>();
		/// <summary>
		/// Each entry is in seconds and pairs by index with Unpacked.
		/// </summary>
		public List<float> UnpackTime = new List<float>();
	}

	public class AsyncUnpackStatus
	{
		public Result Result;
		public float Progress;
		public string CurrentFile;
	}

	bool isDuringAsyncUnpacking;

	List<RemoteFileDefinition> filesToUnpack = new List<RemoteFileDefinition>();
	List<string> fileNamesToUnpack = new List<string>();
	float asyncResolution = 0.04f;

	/// <summary>
	/// Gets the number of files.
	/// </summary>
	public int Count
	{
		get
		{
			return this.filesToUnpack.Count;
		}
	}

  /// <summary>
  /// Gets or sets the resolution (0-1) of the async unpacking progress report.
  /// </summary>
  public float AsyncResolution
  {
    get
    {
      return this.asyncResolution;
    }
    set
    {
      this.asyncResolution = value;
    }
  }

	/// <summary>
	/// Start modification of the list of files
	/// </summary>
	public void StartModify()
	{
		// Clears both lists, so the new list must be rebuilt in full before unpacking.
		this.filesToUnpack.Clear();
		this.fileNamesToUnpack.Clear();
	}

	/// <summary>
	/// Adds the file to the list for unpacking.
	/// </summary>
	/// <param name="definition">Definition.</param>
	public void AddFile(RemoteFileDefinition definition)
	{
		// Duplicates, as judged by Contains, are ignored.
		if (!this.filesToUnpack.Contains(definition))
		{
			this.filesToUnpack.Add(definition);
		}
	}

	/// <summary>
	/// Adds the file to the list for unpacking.
	/// </summary>
	/// <param name="fileName">File name.</param>
	public void AddFile(string fileName)
	{
		if (!this.fileNamesToUnpack.Contains(fileName))
		{
			this.fileNamesToUnpack.Add(fileName);
		}
	}

	/// <summary>
	/// End modification of the list of files.
	/// </summary>
	public void EndModify()
	{
	}

	/// <summary>
	/// Unpacks files in synchronous way.
	/// </summary>
	/// <returns>Unpack result.</returns>
	/// <param name="getPath">Destination path getter.</param>
	/// <param name="afterFileUnpack">Called after each file is unpacked.</param>
	public Result Unpack(GetUnpackedPathDelegate getPath, ActionDelegate<string> afterFileUnpack = null)
	{
		Result result = new Result();

		// unpacking file names (old).
		for (int i = 0; i < this.fileNamesToUnpack.Count; i++)
		{
			// Name-only entries get a definition that carries just the FileName.
			RemoteFileDefinition definition = new RemoteFileDefinition();

			definition.FileName = this.fileNamesToUnpack[i];

			DateTime before = DateTime.Now;
			RemoteFileError error;
			string errorMessage;

			this.UnpackFile(definition, getPath(definition.FileName), out error, out errorMessage);

			if (error == RemoteFileError.NoError)
			{
				result.Unpacked.Add(this.fileNamesToUnpack[i]);
				result.UnpackTime.Add((float)DateTime.Now.Subtract(before).TotalSeconds);

				if (afterFileUnpack != null)
				{
					afterFileUnpack(this.fileNamesToUnpack[i]);
				}
			}
			else
			{
				result.Error = error;
				result.ErrorMessage = errorMessage;
				result.ErrorFile = this.fileNamesToUnpack[i];
				// Stops at the first failure; the Result keeps the files finished before it.
				return result;
			}
		}

		// unpacking file definitions.
		for (int i = 0; i < this.filesToUnpack.Count; i++)
		{
			DateTime before = DateTime.Now;
			RemoteFileError error;
			string errorMessage;

			this.UnpackFile(this.filesToUnpack[i], getPath(this.filesToUnpack[i].FileName), out error, out errorMessage);

			if (error == RemoteFileError.NoError)
			{
				result.Unpacked.Add(this.filesToUnpack[i].FileName);
				result.UnpackTime.Add((float)DateTime.Now.Subtract(before).TotalSeconds);

				if (afterFileUnpack != null)
				{
					afterFileUnpack(this.filesToUnpack[i].FileName);
				}
			}
			else
			{
				result.Error = error;
				result.ErrorFile = this.filesToUnpack[i].FileName;
				result.ErrorMessage = errorMessage;
				return result;
			}
		}

		return result;
	}

	/// <summary>
	/// Unpacks files in async way.
	/// </summary>
	/// <param name="status">Unpack status.</param>
	/// <param name="getPath">Destination path getter.</param>
	/// <param name="onFinish">On all files unpacked callback.</param>
	/// <param name="afterFileUnpack">Called after each file is unpacked.</param>
	public void UnpackAsync(AsyncUnpackStatus status, GetUnpackedPathDelegate getPath, ActionDelegate onFinish, ActionDelegate<string> afterFileUnpack)
	{
		status.Result = new Result();

		// While this flag is set, the call reports IllegalOperation and still calls onFinish.
		if (this.isDuringAsyncUnpacking)
		{
			status.Result.Error = RemoteFileError.IllegalOperation;
			if (onFinish != null)
			{
				onFinish();
			}
			return;
		}

		// The definitions are copied here, so later StartModify or AddFile calls don't change a
		// run in progress. This pass does definitions first and names second, the reverse of
		// Unpack.
		List<RemoteFileDefinition> definitions = new List<RemoteFileDefinition>(this.filesToUnpack);
		// old file names.
		for (int i = 0; i < this.fileNamesToUnpack.Count; i++)
		{
			RemoteFileDefinition definition = new RemoteFileDefinition();

			definition.FileName = this.fileNamesToUnpack[i];

			definitions.Add(definition);
		}

		this.isDuringAsyncUnpacking = true;
		CoroutineHelper.StartCoroutine(this.UnpackAsync(definitions, status, getPath, onFinish, afterFileUnpack));
	}

	IEnumerator UnpackAsync(List<RemoteFileDefinition> allDefinitions, AsyncUnpackStatus status, GetUnpackedPathDelegate getPath, ActionDelegate onFinish, ActionDelegate<string> afterFileUnpack)
	{
		// calculate full size of files to unpack.
		long fullSize = 0;
		for (int i = 0; i < allDefinitions.Count; i++)
		{
			fullSize += allDefinitions[i].Size;
		}
		// A zero total becomes 1 so the division below can't fail; if every Size is 0, Progress
		// stays at 0 until the end.
		if (fullSize == 0)
		{
			fullSize = 1;
		}

		long unpackedSize = 0;
		float previousProgress = 0;

		if (allDefinitions.Count > 0)
		{
			// The short wait happens only when there is work; an empty list finishes in the first
			// step.
			yield return new WaitForSeconds(0.1f);
		}

		// unpack files definitions.
		for (int i = 0; i < allDefinitions.Count; i ++)
		{
			DateTime before = DateTime.Now;
			RemoteFileError error;
			string errorMessage;

			this.UnpackFile(allDefinitions[i], getPath(allDefinitions[i].FileName), out error, out errorMessage);

			if (error == RemoteFileError.NoError)
			{
				status.Result.Unpacked.Add(allDefinitions[i].FileName);
				status.Result.UnpackTime.Add((float)DateTime.Now.Subtract(before).TotalSeconds);

				if (afterFileUnpack != null)
				{
					afterFileUnpack(allDefinitions[i].FileName);
				}
			}
			else
			{
				status.Result.Error = error;
				status.Result.ErrorMessage = errorMessage;
				status.Result.ErrorFile = allDefinitions[i].FileName;
				this.isDuringAsyncUnpacking = false;

				if (onFinish != null)
				{
					onFinish();
				}

				// onFinish runs once and the run stops at the first failure; files already done
				// stay in Unpacked.
				yield break;
			}

			// Set only after a successful unpack, so CurrentFile names the last finished file, not
			// the one being worked on.
			status.CurrentFile = allDefinitions[i].FileName;

			unpackedSize += allDefinitions[i].Size;
			// Sizes 30 and 70 give Progress 0.3, then 1.0.
			status.Progress = (float)unpackedSize / fullSize;

			// Yields a frame only when progress has moved by at least AsyncResolution. With the
			// default 0.04 and 100 equal files, that is about every fourth file, so small files
			// are unpacked in batches within one frame.
			if (Mathf.Abs(previousProgress - status.Progress) >= this.AsyncResolution)
			{
				previousProgress = status.Progress;
				yield return 0;
			}
		}

		this.isDuringAsyncUnpacking = false;
		if (onFinish != null)
		{
			onFinish();
		}
	}

	/// <summary>
	/// Unpack file specified by remote definition to specified place.
	/// </summary>
	/// <param name="definition">Remote file definition of file to unpack.</param>
	/// <param name="targetFileName">Path to file for unpacking.</param>
	/// <param name="error">Error code of the unpacking process.</param>
	/// <param name="errorMessage">Detailed information about an error.</param>
	protected abstract void UnpackFile(RemoteFileDefinition definition, string targetFileName, out RemoteFileError error, out string errorMessage);
}
