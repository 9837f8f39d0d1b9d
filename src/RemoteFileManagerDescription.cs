/// <summary>
/// Gathers the parts and settings the remote file code is configured with. CreateDefault keeps the
/// local and bundled databases in PlayerPrefs under two separate keys. It also uses a
/// ReplaceRemoteFileRequirementStatusResolver, a WWW downloader and a
/// StandardRemoteFileDownloadQueue, and sets DefaultResolver to null. ApplicationVersion stays at
/// 0, BundledUnpacker at null and UnpackCondition at its enum default.
/// </summary>
public class RemoteFileManagerDescription {
		
	public int ApplicationVersion;
	
	public RemoteFileDatabase LocalDatabase;
	public RemoteFileDatabase BundledDatabase;
	
	public RemoteFileRequirementStatusResolver DefaultResolver;
	public ReplaceRemoteFileRequirementStatusResolver ReplaceResolver;
	
	public RemoteFileDownloader DefaultDownloader;
	public RemoteFileDownloadQueue DownloadQueue;
	
	public RemoteFileBundledUnpacker BundledUnpacker;
	
	public RemoteFileManager.UnpackMode UnpackCondition;
	public string LastUnpackVersionPlayerPrefsKey = "LAST_UNPACK_VERSION";
	
	public static RemoteFileManagerDescription CreateDefault() {
		RemoteFileManagerDescription description = new RemoteFileManagerDescription();
		
		description.LocalDatabase = new PlayerPrefsRemoteFileDatabase("remote_file_database");
		description.BundledDatabase = new PlayerPrefsRemoteFileDatabase("remote_file_bundled_database");
		
		description.DefaultResolver = null;
		description.ReplaceResolver = new ReplaceRemoteFileRequirementStatusResolver(true);
		
		description.DefaultDownloader = new WWWRemoteFileDownloader(null);
		description.DownloadQueue = new StandardRemoteFileDownloadQueue(1);
		
		return description;
	}
	
}
