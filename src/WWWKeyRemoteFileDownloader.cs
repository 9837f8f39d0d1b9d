/*
 * Downloader whose actions are key-gated versions of the WWW download action; they always wait on
 * the Q key and pass the optional URL converter through.
 */
using UnityEngine;

public class WWWKeyRemoteFileDownloader : RemoteFileDownloader
{
    private WWWRemoteFileDownloadAction.ConvertUrlDelegate convertURL;

    public WWWKeyRemoteFileDownloader(WWWRemoteFileDownloadAction.ConvertUrlDelegate convertURL=null) 
    {
        this.convertURL = convertURL;
    }

    public override RemoteFileDownloadAction CreateDownloadAction(RemoteFileDefinition fileDefinition)
    {
        return new WWWKeyRemoteFileDownloadAction(fileDefinition, KeyCode.Q, convertURL);
    }
}
