/*
 * Schedules remote file downloads with a cap on how many run at once. Callers rebuild the wanted
 * set in a StartModify, AddFileToDownload, EndModify pass. EndModify cancels running downloads
 * that are no longer wanted, sorts the waiting queue with the current comparison, and starts
 * downloads until the cap is reached. Each successful download frees its slot and pulls the next
 * file from the queue, while listeners receive started, finished, failed and canceled events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Security.Cryptography;

public class StandardRemoteFileDownloadQueue : RemoteFileDownloadQueue
{
    /// <summary>
    /// Per-file bookkeeping; Action stays null while the file is queued and is created only when
    /// the download starts.
    /// </summary>
    private class RemoteFileDownloadData
    {
        public RemoteFileDefinition FileDefinition;
        public RemoteFileDownloader Downloader;
        public RemoteFileDownloadAction Action;
        public float StartDownloadTime;
        public bool Failed;
    }

    /// <summary>
    /// With the default of 1, downloads run strictly one after another in sorted order.
    /// </summary>
    private int maxConcurrentDownloads;
    private Comparison<RemoteFileDefinition> compare;
    private Dictionary<string, RemoteFileDownloadData> currentDownloads = new Dictionary<string, RemoteFileDownloadData>();
    private List<RemoteFileDownloadData> downloadQueue = new List<RemoteFileDownloadData>();
    /// <summary>
    /// Read and then emptied by CancelOutOfDateDownloads during EndModify.
    /// </summary>
    private List<string> currentDownloadsToCancel = new List<string>();
    private List<EventListenerDelegate> listeners = new List<EventListenerDelegate>();

    public StandardRemoteFileDownloadQueue(int maxConcurrentDownloads = 1)
    {
        this.maxConcurrentDownloads = maxConcurrentDownloads;
        this.compare = new Comparison<RemoteFileDefinition>(CompareFileDefinition);
    }

    /// <summary>
    /// Start of a rebuild. The queue is emptied and every running download is marked for cancel.
    /// Files added again before EndModify are unmarked and keep running; failed ones start again.
    /// </summary>
    public override void StartModify()
    {
        downloadQueue.Clear();
        currentDownloadsToCancel = new List<string>(currentDownloads.Keys);
    }

    public override void AddFileToDownload(RemoteFileDefinition fileDefinition, RemoteFileDownloader downloader)
    {
        // A file that is already downloading is never queued twice. Re-adding it only keeps it
        // alive through the current modify pass; a failed one is cancelled and queued again.
        if (currentDownloads.ContainsKey(fileDefinition.FileName) && !currentDownloads[fileDefinition.FileName].Failed)
        {
            currentDownloadsToCancel.Remove(fileDefinition.FileName);
            return;
        }
        var data = new RemoteFileDownloadData();
        data.FileDefinition = fileDefinition;
        data.Downloader = downloader;
        data.Action = null;
        downloadQueue.Add(data);
    }

    public override void EndModify()
    {
        // Cancelling first frees slots, so RunDownloads can fill them from the sorted queue in the
        // same call.
        CancelOutOfDateDownloads();
        SortQueue();
        RunDownloads();
    }

    public override List<string> GetFilesInQueue()
    {
        var ret = new List<string>();

        for (int i=0;i<downloadQueue.Count;i++)
        {
            ret.Add(downloadQueue[i].FileDefinition.FileName);
        }
        return ret;
    }

    public override List<string> GetCurrentDownloads()
    {
        return new List<string>(currentDownloads.Keys);
    }

    public override float GetDownloadProgress(string fileName)
    {
        if (!currentDownloads.ContainsKey(fileName))
        {
            return 0f;
        }
        // Files that are only waiting in the queue report 0, the same as unknown files.
        return currentDownloads[fileName].Action.GetProgress();
    }

    public override void AddEventListener(EventListenerDelegate listener)
    {
        // Null and duplicate listeners are ignored, so each listener receives every event once.
        if (!listeners.Contains(listener) && listener!=null)
            listeners.Add(listener);
    }

    public override void RemoveEventListener(EventListenerDelegate listener)
    {
        listeners.Remove(listener);
    }

    /// <summary>
    /// The new comparison takes effect at the next EndModify; the current queue is not resorted.
    /// </summary>
    public void SetComparasionMethod(Comparison<RemoteFileDefinition> compare)
    {
        this.compare = compare;
    }

    /// <summary>
    /// Orders by requirement status first: Mandatory, then Optional, then WillBeRequired, then any
    /// other status. Ties go to the lower Priority first, then the smaller Size, then the file
    /// name. For example, an Optional file with priority 0 sorts after a Mandatory one with
    /// priority 5, and two Mandatory files with priority 1 and sizes 10 and 20 put the size-10 file
    /// first.
    /// </summary>
    private int CompareFileDefinition(RemoteFileDefinition data1, RemoteFileDefinition data2)
    {
        if (data1.RequirementStatus!=data2.RequirementStatus)
        {
            if (data1.RequirementStatus == RemoteFileRequirementStatus.Mandatory) return -1;
            if (data2.RequirementStatus == RemoteFileRequirementStatus.Mandatory) return +1;

            if (data1.RequirementStatus == RemoteFileRequirementStatus.Optional) return -1;
            if (data2.RequirementStatus == RemoteFileRequirementStatus.Optional) return +1;

            if (data1.RequirementStatus == RemoteFileRequirementStatus.WillBeRequired) return -1;
            if (data2.RequirementStatus == RemoteFileRequirementStatus.WillBeRequired) return +1;
        }

        if (data1.Priority < data2.Priority)
            return -1;
        if (data1.Priority > data2.Priority)
            return +1;

        if (data1.Size > data2.Size)
            return +1;
        if (data1.Size < data2.Size)
            return -1;

        // string.CompareTo compares by culture, so name order can depend on the current culture.
        return data1.FileName.CompareTo(data2.FileName);
    }

    private void CancelOutOfDateDownloads()
    {
        for (int i=0;i<currentDownloadsToCancel.Count;i++)
        {
            var fileName = currentDownloadsToCancel[i];
            // Entries that are already gone, such as files that finished after StartModify, are
            // skipped.
            var downloadData = currentDownloads.ContainsKey(fileName) ? currentDownloads[fileName] : null;
            if (downloadData != null)
            {
                // Failed entries that were not added again also pass through here, which is how
                // they give up their slot.
                downloadData.Action.Cancel();
                currentDownloads.Remove(fileName);

                var evt = new Event();
                evt.Type = EventType.DownloadCanceled;
                evt.File = downloadData.FileDefinition;
                // Time.realtimeSinceStartup ignores the time scale, so elapsed times stay real
                // even while the game is paused.
                evt.DownloadTime = Time.realtimeSinceStartup - downloadData.StartDownloadTime;

                SendEvent(evt);
            }
        }
        currentDownloadsToCancel.Clear();
    }

    private void SortQueue()
    {
        downloadQueue.Sort(
            delegate(RemoteFileDownloadData x, RemoteFileDownloadData y)
            {
                // List.Sort is not stable, so the file-name tie-break keeps the default order
                // deterministic.
                return compare(x.FileDefinition,y.FileDefinition);
            }
        );
    }

    private void RunDownloads()
    {
        while (currentDownloads.Count<maxConcurrentDownloads && downloadQueue.Count>0)
        {
            RunNextDownload();
        }
    }

    private void RunNextDownload()
    {
        var downloadData = downloadQueue[0];
        downloadQueue.RemoveAt(0);

        // The slot is taken before the action starts, so a callback fired during Download can find
        // the entry.
        currentDownloads.SetValue(downloadData.FileDefinition.FileName, downloadData);

        downloadData.Action = downloadData.Downloader.CreateDownloadAction(downloadData.FileDefinition);
        downloadData.StartDownloadTime = Time.realtimeSinceStartup;
        downloadData.Action.Download(OnDownloadFinished);

        var evt = new Event();
        evt.Type = EventType.DownloadStarted;
        evt.File = downloadData.FileDefinition;

        SendEvent(evt);
    }

    private void OnDownloadFinished(RemoteFileDownloadSummary summary)
    {
        if (summary.Error == RemoteFileError.NoError)
        {
            // The entry is found by the summary's FileName, so it has to equal the definition's
            // FileName.
            var downloadData = currentDownloads[summary.FileName];
            currentDownloads.Remove(summary.FileName);

            var evt = new Event();
            evt.Type = EventType.DownloadFinished;
            evt.File = downloadData.FileDefinition;
            evt.DownloadTime = Time.realtimeSinceStartup - downloadData.StartDownloadTime;
            evt.Action = downloadData.Action;

            SendEvent(evt);

            // The freed slot is refilled right away from the queue, which is already sorted.
            RunDownloads();
        }
        else
        {
            // A failed download stays in currentDownloads and keeps its slot until a
            // StartModify/EndModify pass drops it or, when the file is added again, starts it anew.
            var downloadData = currentDownloads[summary.FileName];
            downloadData.Failed = true;
            
            var evt = new Event();
            evt.Type = EventType.DownloadFailed;
            evt.File = downloadData.FileDefinition;
            evt.DownloadTime = Time.realtimeSinceStartup - downloadData.StartDownloadTime;
            evt.Action = downloadData.Action;
            evt.Error = summary.Error;
            evt.ErrorMessage = summary.ErrorMessage;

            SendEvent(evt);
        }
    }

    private void SendEvent(Event evt)
    {
        for(int i=0;i<listeners.Count;i++)
        {
            listeners[i](evt);
        }
    }
}
