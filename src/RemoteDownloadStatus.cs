/// <summary>
/// Download states of a remote file: up to date, out of date, or not downloaded.
/// </summary>
public enum RemoteDownloadStatus
{
	UpToDate,
	OutOfDate,
	NotDownloaded
}
