/*
 * Result record handed to a download action's finish callback: error and message, file name, size
 * and elapsed time.
 */
using UnityEngine;

public class RemoteFileDownloadSummary {
	
	public RemoteFileError Error;
	public string ErrorMessage;
	
	public string FileName;
	public long Size;
	
	public float DownloadTime;
}
