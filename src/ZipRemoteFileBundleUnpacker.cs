/*
 * Copies bundled files out of a zip archive to their target paths. A file tagged
 * "bundled-compressed" is stored as its name plus ".zip". That entry is written to an intermediate
 * file beside the target, unzipped with FileHelper.UnzipFile, then deleted. Errors return through
 * the out parameters.
 */
using System.IO;

public class ZipRemoteFileBundleUnpacker : RemoteFileBundledUnpacker {
	
	private ZipWrapper zip;
	private string zipFilePath;
	
	public ZipRemoteFileBundleUnpacker(string zipFilePath) {
		this.zipFilePath = zipFilePath;
		zip = new ZipWrapper(zipFilePath);
	}
	
	protected override void UnpackFile(RemoteFileDefinition definition, string targetFileName, out RemoteFileError error, out string errorMessage) {
		error = RemoteFileError.NoError;
		errorMessage = string.Empty;
		
		bool isCompressed = definition.Tags.Contains("bundled-compressed");
		
		string remoteName = isCompressed ? definition.FileName + ".zip" : definition.FileName;
		// Example: FileName "a.dat" with target "/d/a.dat" reads entry "a.dat.zip" and writes it
		// to "/d/a.dattest.zip" before unzipping.
		string unpackName = isCompressed ? targetFileName + "test.zip" : targetFileName;
		
		try {	
			CreateDirIfNotExist(Path.GetDirectoryName(unpackName)); // to unpack in directory ...
			string fullName = zip.GetFullFileName(remoteName);
			zip.Unpack(fullName, unpackName);
			
			if(isCompressed) {
				bool diskSpaceEnough;
				FileHelper.UnzipFile(unpackName, definition.FileName, targetFileName, out diskSpaceEnough, out errorMessage);
				if(!diskSpaceEnough) {
					error = RemoteFileError.NoDiskSpace;
					File.Delete(unpackName);
				} else {
					File.Delete(unpackName);
				}
			}
		
		} catch(System.Exception ex) {
			// Any exception is reported as NoDiskSpace, with the exception text as the message.
			error = RemoteFileError.NoDiskSpace;
			errorMessage = ex.ToString();
		} 
	}
	
	private void CreateDirIfNotExist(string dir) {
		if(!Directory.Exists(dir)) {
			Directory.CreateDirectory(dir);
		}
	}
}
