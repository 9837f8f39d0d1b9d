/*
 * Abstract store that maps file names to integer versions, and can load, save, list and clear
 * them.
 */
using System.Collections.Generic;

public abstract class RemoteFileDatabase {
	public abstract void Load();
	public abstract void Save();
				
	public abstract int GetVersion(string fileName);
	public abstract void SetVersion(string fileName, int version);
	
	public abstract List<string> GetFileList();
	public abstract void Clear();
}
