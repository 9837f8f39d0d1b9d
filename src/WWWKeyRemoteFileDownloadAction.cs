/*
 * Download action that lets the underlying download finish normally but holds back the completion
 * callback until a given key is released. After the base download reports, a coroutine checks once
 * per frame and passes on the original summary in the first frame the key comes up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class WWWKeyRemoteFileDownloadAction : WWWRemoteFileDownloadAction
{
    private KeyCode key;

    public WWWKeyRemoteFileDownloadAction(RemoteFileDefinition fileDefinition, KeyCode key,ConvertUrlDelegate convertURL=null)
        : base(fileDefinition,convertURL)
    {
        this.key = key;
    }

    public override void Download(DownloadSummaryDelegate onFinish)
    {
        base.Download( delegate(RemoteFileDownloadSummary summary) 
        {
            // Without a callback no coroutine is started, since there is no one to tell.
            if (onFinish != null)
            {
                CoroutineHelper.StartCoroutine(DoUpdate(onFinish, summary));
            }
        }
        );
    }

    private IEnumerator DoUpdate(DownloadSummaryDelegate onFinish, RemoteFileDownloadSummary summary)
    {
        while(true)
        {
            yield return 0;
            if (Input.GetKeyUp(key))
            {
                onFinish(summary);
                break;
            }
        }
    }
}
