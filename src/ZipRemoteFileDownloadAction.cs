/*
 * Serves a download from a local zip archive. Download extracts the entry to a fresh temp file at
 * once, then passes a summary to the finish callback through CoroutineHelper.Wait with a fixed
 * delay. Save must follow Download, because it moves that temp file over the target.
 */
using UnityEngine;
using System.IO;

public class ZipRemoteFileDownloadAction : RemoteFileDownloadAction {
	
	private RemoteFileDefinition fileDefinition;
	private ZipWrapper zip;
	private string tmpFileName;
	
	private float initTime;
	
	public ZipRemoteFileDownloadAction(RemoteFileDefinition fileDefinition, ZipWrapper zip) {
		this.fileDefinition = fileDefinition;
		this.zip = zip;
	}
	
	public override void Cancel() {
		
	}
	
	public override void Download(RemoteFileDownloadAction.DownloadSummaryDelegate onFinish) {
		string fullName = zip.GetFullFileName(fileDefinition.FileName);
		tmpFileName = GenerateTempFileName();
		zip.Unpack(fullName, tmpFileName);
		// The start time is taken after extraction, so DownloadTime excludes the unpacking itself.
		initTime = Time.realtimeSinceStartup;
		CoroutineHelper.Wait(7.7f, 
		delegate {
			// Error and ErrorMessage are never set here.
			RemoteFileDownloadSummary summary = new RemoteFileDownloadSummary();
			summary.DownloadTime = Time.realtimeSinceStartup - initTime;
			summary.FileName = fileDefinition.FileName;
			summary.Size = fileDefinition.Size;
			
			if(onFinish != null) {
				onFinish(summary);
			}
		});
	}
	
	public override float GetProgress() {
		return 0.0f;
	}
	
	public override int GetRemoteVersion() {
		return fileDefinition.RemoteVersion;
	}
	
	public override void Save(string targetFileName) {		
		// Deleting first lets the move succeed when the target already exists, since File.Move
		// does not overwrite.
		File.Delete(targetFileName);
		File.Move(tmpFileName, targetFileName);
	}
	
	// -- HELPERS --
	
	private string GenerateTempFileName() {
		// Takes the first tmp_N name not already on disk in persistentDataPath; with tmp_0 and
		// tmp_1 present, it returns tmp_2.
		int freeSlot = 0;
		string fileName = System.IO.Path.Combine(Application.persistentDataPath, "tmp_" + freeSlot.ToString());
		while(System.IO.File.Exists(fileName)) {
			fileName = System.IO.Path.Combine(Application.persistentDataPath,"tmp_" + (++freeSlot).ToString());
		}
		return fileName;
	}
}
