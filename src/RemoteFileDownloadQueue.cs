/*
 * Abstract queue that downloads file definitions through their downloaders. It reports each start,
 * finish, cancel or failure to registered listeners as an Event that carries the file, its action,
 * the elapsed time and any error. Callers change the queue between StartModify and EndModify. Each
 * file is added together with the downloader that will create its download action.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class RemoteFileDownloadQueue {
		
	public enum EventType {
		DownloadStarted,
		DownloadFinished,
		DownloadCanceled,
		DownloadFailed
	}
	
	public class Event {
		public EventType Type;
		public RemoteFileDefinition File;
		public RemoteFileDownloadAction Action;
		public float DownloadTime;
		public RemoteFileError Error;
		public string ErrorMessage;
	}
	
	public delegate void EventListenerDelegate(Event evt);
	
	// -- Started and cancelled downloads mixed inside one call --
	public abstract void StartModify();
	public abstract void AddFileToDownload(RemoteFileDefinition fileDefinition, RemoteFileDownloader downloader);
	public abstract void EndModify();
	
	// -- Queue info --
	public abstract List<string> GetFilesInQueue();
	public abstract List<string> GetCurrentDownloads();
	
	// -- download progress --
	public abstract float GetDownloadProgress(string fileName);
	
	// -- event support --
	public abstract void AddEventListener(EventListenerDelegate listener);
	public abstract void RemoveEventListener(EventListenerDelegate listener);
}
