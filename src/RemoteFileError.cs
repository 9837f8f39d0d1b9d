/// <summary>
/// Remote file errors: none, no disk space, illegal operation, or download failed.
/// </summary>
public enum RemoteFileError
{
	NoError,
	NoDiskSpace,
	IllegalOperation,
	DownloadFailed
}
