/*
 * Gives lazy, self-closing access to one zip file on disk through SharpZipLib. The archive opens
 * on first use and registers Update with TelralixApplicationCallback. Each operation pauses a
 * close timer and then restarts it at four seconds. Update counts the timer down by Time.deltaTime
 * and closes the archive when it runs out. The entry list and the bare-name map are built once and
 * are rebuilt after Delete.
 */
using UnityEngine;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using ICSharpCode.SharpZipLib.Core;

public class ZipWrapper {
	
	private string filePath;
	private FileStream file;
	private ZipFile zip;
	
	private bool isOpen;
	private List<string> allFiles;
	private Dictionary<string, string> nameToFullName;
	
	// close timer
	private const float TimeToCloseWhenUnused = 4.0f;
	/// <summary>
	/// -1 means no countdown; Update counts down only while the value is above zero.
	/// </summary>
	private float timeToClose = -1.0f;
	
	public ZipWrapper(string filePath) {
		this.filePath = filePath;
	}
	
	public List<string> GetAllFiles() {		
		if(allFiles == null) {
			MakeFileList();
		}
		return allFiles;
	}
	
	public string GetFullFileName(string fileName) {
		if(allFiles == null) {
			MakeFileList();
		}
	 	// Lookup is by bare file name, so "data/a.txt" is found as "a.txt"; an unknown name
	 	// returns an empty string.
	 	if(!nameToFullName.ContainsKey(fileName)) {
			return string.Empty;
		}
		return nameToFullName[fileName];
	}
	
	public void Unpack(string fileName, string targetFilePath) {
		Open();
		DisableCloseTimer();
		
		try {
			ZipEntry entry = zip.GetEntry(fileName);
			byte[] buffer = new byte[4096];
			Stream zipStream = zip.GetInputStream(entry);
			
			
			string directory = Path.GetDirectoryName(targetFilePath);
			// GetDirectoryName returns an empty string for a bare file name, and CreateDirectory
			// would throw on an empty path.
			if(directory.Length > 0 && !Directory.Exists(directory)) {
				Directory.CreateDirectory(directory);
			}
			
			using (zipStream)
			using (FileStream streamWriter = File.Create(targetFilePath)) {
				StreamUtils.Copy(zipStream, streamWriter, buffer);
			}
		}
		finally {
			// Also after a failure, so the archive still closes when unused.
			ResetCloseTimer();
		}
	}
	
	public void Delete(params string[] fileNames) {
		Open();
		DisableCloseTimer();
		
		zip.BeginUpdate();
		for(int i = 0; i < fileNames.Length; ++i) {
			ZipEntry entry = zip.GetEntry(fileNames[i]);
			zip.Delete(entry);
		}
		zip.CommitUpdate();
		// The lists are made again on the next call, without the deleted entries.
		allFiles = null;
		
		ResetCloseTimer();
	}
	
	// -- HELPERS --
	
	private void MakeFileList() {
		if(!isOpen) {
			Open();
		}
		
		allFiles = new List<string>();
		nameToFullName = new Dictionary<string, string>();
		
		foreach (ZipEntry entry in zip) {
			allFiles.Add(entry.Name);
			nameToFullName.SetValue(Path.GetFileName(entry.Name), entry.Name);
		}
		ResetCloseTimer();
	}
	
	private void Open() {
		if(isOpen) {
			return;
		}
		
		file = File.OpenRead(filePath);
		zip = new ZipFile(file);	
		isOpen = true;
		
		ResetCloseTimer();
		TelralixApplicationCallback.Instance.AddOnUpdate(Update);
	}
	
	private void Close() {
		if(!isOpen) {
			return;
		}
		
		// This makes Close dispose the underlying FileStream as well, since the ZipFile was built
		// around it.
		zip.IsStreamOwner = true;
		zip.Close();
		isOpen = false;
		file = null;
		zip = null;
		
		DisableCloseTimer();
		TelralixApplicationCallback.Instance.RemoveOnUpdate(Update);
	}
	
	// -- TIMER HELPERS --
	
	private void Update() {
		if(timeToClose > 0.0f) {
			timeToClose -= Time.deltaTime;
			if(timeToClose <= 0) {
				Close();
			}
		}
	}
	
	private void DisableCloseTimer() {
		timeToClose = -1.0f;
	}
	
	private void ResetCloseTimer() {
		timeToClose = TimeToCloseWhenUnused;
	}
}
