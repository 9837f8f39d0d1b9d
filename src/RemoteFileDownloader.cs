/// <summary>
/// Abstract factory that makes a download action for a given file definition.
/// </summary>
public abstract class RemoteFileDownloader {
	public abstract RemoteFileDownloadAction CreateDownloadAction(RemoteFileDefinition fileDefinition);
}
