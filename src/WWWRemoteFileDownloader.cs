/*
 * Downloader that creates a plain WWW download action for each file definition, handing each one
 * the optional URL converter given at construction.
 */
using UnityEngine;

public class WWWRemoteFileDownloader : RemoteFileDownloader
{
    private WWWRemoteFileDownloadAction.ConvertUrlDelegate convertURL;

    public WWWRemoteFileDownloader(WWWRemoteFileDownloadAction.ConvertUrlDelegate convertURL = null)
    {
        this.convertURL = convertURL;
    }

    public override RemoteFileDownloadAction CreateDownloadAction(RemoteFileDefinition fileDefinition)
    {
        return new WWWRemoteFileDownloadAction(fileDefinition, convertURL);
    }
}
