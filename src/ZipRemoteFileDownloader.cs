/// <summary>
/// Creates a ZipRemoteFileDownloadAction for each definition, all sharing the one ZipWrapper given
/// to the constructor.
/// </summary>
public class ZipRemoteFileDownloader : RemoteFileDownloader {
	
	private ZipWrapper zip;
	
	public ZipRemoteFileDownloader(ZipWrapper zip) {
		this.zip = zip;
	}
	
	public override RemoteFileDownloadAction CreateDownloadAction(RemoteFileDefinition fileDefinition) {
		return new ZipRemoteFileDownloadAction(fileDefinition, zip);
	}
}
