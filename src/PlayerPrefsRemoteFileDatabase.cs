/*
 * Keeps a file-name-to-version map in memory and stores it under one player-prefs key. Load
 * replaces the map with the stored one and Save writes it back. GetVersion, SetVersion,
 * GetFileList and Clear only touch the in-memory map, so their changes are not persisted unless
 * Save follows.
 */
using System.Collections.Generic;

public class PlayerPrefsRemoteFileDatabase : RemoteFileDatabase
{
    private string playerPrefsKey;
    private Dictionary<string, int> versions = new Dictionary<string, int>();

    public PlayerPrefsRemoteFileDatabase(string playerPrefsKey)
    {
        this.playerPrefsKey = playerPrefsKey;
    }

    public override void Load()
    {
        // The stored form is an encoded pair: an encoded array of names, then an encoded int array
        // of versions at matching indexes. An empty string means nothing was saved and leaves the
        // current map untouched.
        var encodedData = UserPlayerPrefs.GetLongString(playerPrefsKey);
        if (encodedData.Length == 0) return;

        var encodedPair = StringEncoder.DecodeStringArray(encodedData);
        
        var names = StringEncoder.DecodeStringArray(encodedPair[0]);
        var versionsAsArray = StringEncoder.DecodeIntArray(encodedPair[1]);

        versions = new Dictionary<string, int>();
        for (int i = 0; i < names.Length; i++)
        {
            versions.SetValue(names[i], versionsAsArray[i]);
        }
    }

    public override void Save()
    {
        // An empty map is written as an empty string, which Load then reads as no data.
        if (versions.Count == 0)
        {
            UserPlayerPrefs.SetLongString(playerPrefsKey, string.Empty);
            return;
        }

        var namesAsArray = new List<string>(versions.Keys).ToArray();
        var versionsAsArray = new List<int>(versions.Values).ToArray();

        var encodedNames = StringEncoder.EncodeStringArray(namesAsArray);
        var encodedVersions = StringEncoder.EncodeIntArray(versionsAsArray);

        var encodedFinal = StringEncoder.EncodeStringArray(new string[] { encodedNames, encodedVersions });

        UserPlayerPrefs.SetLongString(playerPrefsKey, encodedFinal);
        UserPlayerPrefs.Save();
    }

    public override int GetVersion(string fileName)
    {
        if (versions.ContainsKey(fileName))
        {
            return versions[fileName];
        }
        // -1 marks a file that has no recorded version.
        return -1;
    }

    public override void SetVersion(string fileName, int version)
    {
        versions.SetValue(fileName, version);
    }

    public override List<string> GetFileList()
    {
        return new List<string>(versions.Keys);
    }

    public override void Clear()
    {
        versions.Clear();
    }
}
