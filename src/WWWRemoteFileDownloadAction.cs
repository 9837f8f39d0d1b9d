using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads one remote file with Unity's WWW inside a coroutine, copies the bytes to a uniquely
/// named file under the persistent data path, and keeps that file until Save moves it to the
/// caller's path.
/// </summary>
public class WWWRemoteFileDownloadAction : RemoteFileDownloadAction {
    /// <summary>
    /// Copy chunk of 1 MiB; for 3,000,000 downloaded bytes the chunks are 1048576, 1048576 and
    /// 902848.
    /// </summary>
    public const int BufferSize = 1048576;

    public delegate string ConvertUrlDelegate(RemoteFileDefinition fileDefinition);

    private RemoteFileDefinition fileDefinition;
    /// <summary>
    /// Optional; when set, its result replaces the definition's Url on every attempt.
    /// </summary>
    private ConvertUrlDelegate convertURL;
    private WWW www;
    /// <summary>
    /// Set once when Download is called, so retries started inside DoDownload keep the first start
    /// time.
    /// </summary>
    private float initTime;
    private string tempFileName;

    public WWWRemoteFileDownloadAction(RemoteFileDefinition fileDefinition, ConvertUrlDelegate convertURL = null) {
        this.fileDefinition = fileDefinition;
        this.convertURL = convertURL;
    }

    public override void Download(DownloadSummaryDelegate onFinish) {
        CoroutineHelper.StartCoroutine(DoDownload(onFinish));

        this.initTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Nulling www makes the waiting coroutine stop after its yield, so no summary is reported.
    /// </summary>
    public override void Cancel() {
        if (this.www != null) {
            this.www.Dispose();
            this.www = null;
        }
    }

    public override float GetProgress() {
        return this.www.progress;
    }

    public override int GetRemoteVersion() {
        return this.fileDefinition.RemoteVersion;
    }

    /// <summary>
    /// Needs a successful download, since it moves the temporary file written by DoDownload; an
    /// existing target is deleted first because File.Move fails on an existing destination.
    /// </summary>
    public override void Save(string targetFileName) {
        byte[] bytes = this.www.bytes;
        this.www.Dispose();

        // Move the file to the desired target
        if (System.IO.File.Exists(targetFileName))
            System.IO.File.Delete(targetFileName);

        System.IO.File.Move(this.tempFileName, targetFileName);
    }

    private IEnumerator DoDownload(DownloadSummaryDelegate onFinish) {
        string url = this.fileDefinition.Url;
        if (this.convertURL != null) {
            url = this.convertURL(this.fileDefinition);
        }

        // Reset on every attempt, so a failed attempt leaves no path behind.
        this.tempFileName = null;

        this.www = new WWW(url);

        yield return this.www;
        // www is null here only when Cancel ran while the request was pending.
        if (this.www == null) yield break;

        // A failure is reported to onFinish and restarts DoDownload with the same callback, so
        // DownloadTime includes earlier failed attempts.
        if (this.www.isDone && string.IsNullOrEmpty(this.www.error)) {
            // Copy file to a accessible location
            this.tempFileName = FileHelper.GetUniqueFileName(Application.persistentDataPath);

            var src = new System.IO.MemoryStream(this.www.bytes);
            var dest = new System.IO.FileStream(this.tempFileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);

            var length = (int)src.Length;
            var written = 0;

            var buffer = new byte[BufferSize];
            while (true) {
                var chunkSize = Math.Min(BufferSize, (length - written));

                src.Read(buffer, 0, chunkSize);
                dest.Write(buffer, 0, chunkSize);

                written += chunkSize;

                // An empty download writes nothing and leaves on the first pass, because written 0
                // is already >= length 0.
                if (written >= length) break;

                // Waits one frame between chunks, so a large file is written over several frames.
                yield return 0;
            }

            dest.Close();

            if (onFinish != null) {
                var summary = new RemoteFileDownloadSummary();
                summary.DownloadTime = Time.realtimeSinceStartup - this.initTime;
                summary.FileName = this.fileDefinition.FileName;
                // Size is taken from the definition, not from the number of bytes received.
                summary.Size = this.fileDefinition.Size;
                summary.Error = RemoteFileError.NoError;

                onFinish(summary);
            }
        }
        else {
            var summary = new RemoteFileDownloadSummary();
            summary.FileName = this.fileDefinition.FileName;
            summary.Error = RemoteFileError.DownloadFailed;
            summary.ErrorMessage = this.www.error;
            this.www.Dispose();

            // Retry; the failure is reported once the next attempt has started, so a callback that
            // cancels this action cancels that attempt.
            CoroutineHelper.StartCoroutine(DoDownload(onFinish));

            if (onFinish != null) {
                onFinish(summary);
            }
        }
    }
}
