/// <summary>
/// Abstract single-file download: it starts with a finish callback, can be polled for progress and
/// remote version, can be cancelled, and saves its result to a target path.
/// </summary>
public abstract class RemoteFileDownloadAction {
	public abstract void Download(DownloadSummaryDelegate onFinish);
	public abstract float GetProgress();
	public abstract int GetRemoteVersion();
	public abstract void Cancel();
	public abstract void Save(string targetFileName);
	
	public delegate void DownloadSummaryDelegate(RemoteFileDownloadSummary summary);
}
