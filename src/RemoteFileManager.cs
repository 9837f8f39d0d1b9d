using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;


public class RemoteFileManager
{
	#region STATE_PART
	//last version of the file list, these files are downloaded or already exist in our device
	List<RemoteFileDefinitionSource> sources = new List<RemoteFileDefinitionSource>();
	Dictionary<RemoteFileDefinitionSource, RemoteFileDownloader> sourceToDownloader = new Dictionary<RemoteFileDefinitionSource, RemoteFileDownloader>();
	Dictionary<RemoteFileDefinitionSource, RemoteFileRequirementStatusResolver> sourceToResolver = new Dictionary<RemoteFileDefinitionSource, RemoteFileRequirementStatusResolver>();
	Dictionary<RemoteFileDefinitionSource, RemoteFileDownloadQueue> sourceToQueue = new Dictionary<RemoteFileDefinitionSource, RemoteFileDownloadQueue>();
	List<InternalFileDefinitionData> allFilesData = new List<InternalFileDefinitionData>();
	List<RemoteFileDefinition> allFiles = new List<RemoteFileDefinition>();
	Dictionary<string, InternalFileDefinitionData> nameToFile = new Dictionary<string, InternalFileDefinitionData>();

	// internal data
	RemoteFileDownloadQueue defaultDownloadQueue;
	List<RemoteFileDownloadQueue> allDownloadQueues = new List<RemoteFileDownloadQueue>();

	RemoteFileDatabase localDatabase;
	bool wasLocalDatabaseLoaded;
	RemoteFileBundledUnpacker bundledUnpacker;
	RemoteFileDatabase bundledUnpackDatabase;
	bool unpackDatabaseLoaded;

	List<ClientWaitingData> waitingData = new List<ClientWaitingData>();
	#endregion

	#region PUBLIC_METHODS
	public RemoteFileManager(RemoteFileManagerDescription description)
	{
		debugData = new DebugData(this);

		applicationVersion = description.ApplicationVersion;

		localDatabase = description.LocalDatabase;
		defaultResolver = description.DefaultResolver;

		defaultDownloadQueue = description.DownloadQueue;
		if (defaultDownloadQueue != null)
		{
			defaultDownloadQueue.AddEventListener(OnQueueEvent);
			allDownloadQueues.Add(defaultDownloadQueue);
		}

		replaceResolver = description.ReplaceResolver ?? new ReplaceRemoteFileRequirementStatusResolver(true);

		bundledUnpacker = description.BundledUnpacker;
		bundledUnpackDatabase = description.BundledDatabase;
		unpackCondition = description.UnpackCondition;

		lastUnpackApplicationPlayerPrefsKey = description.LastUnpackVersionPlayerPrefsKey;
		lastUnpackApplicationVersion = UserPlayerPrefs.GetInt(lastUnpackApplicationPlayerPrefsKey, -1);

		defaultDownloader = description.DefaultDownloader;
	}

	public List<RemoteFileDefinition> AllFilles
	{
		get { return allFiles; }
	}

	public DownloadState State
	{
		get { return GetDownloadState(); }
	}

	public ReplaceRemoteFileRequirementStatusResolver ReplaceResolver
	{
		get { return replaceResolver; }
		set { replaceResolver = value; }
	}

	public void AddDefinitionSource(RemoteFileDefinitionSource source, RemoteFileRequirementStatusResolver resolver, RemoteFileDownloader downloader = null, RemoteFileDownloadQueue queue = null)
	{
		if (!sources.Contains(source))
		{
			sources.Add(source);
		}

		if (downloader == null)
		{
			downloader = defaultDownloader;
		}

		if (resolver == null)
		{
			resolver = defaultResolver;
		}

		if (queue == null)
		{
			queue = defaultDownloadQueue;
		}

		if (!allDownloadQueues.Contains(queue))
		{
			allDownloadQueues.Add(queue);
			queue.AddEventListener(OnQueueEvent);
		}

		sourceToDownloader.SetValue(source, downloader);
		sourceToResolver.SetValue(source, resolver);
		sourceToQueue.SetValue(source, queue);
	}

	public void UpdateStatus(bool remoteSourceChanged)
	{
		if (remoteSourceChanged)
		{
			ClearInternalDataBeforeUpdateStatus();
			GetRemoteFilesFromSources();
			UpdateDownloadedVersions();
		}

		ResolveRequirementStatus();
		CollectGarbage();
		MakeDownloadQueue();
	}

	public void WaitForDownload(float optionalTimeout, ActionDelegate onFinish)
	{
		UnpackBundledFiles();

		if (onFinish == null)
		{
			return;
		}

		var state = GetDownloadState();

		if (state == DownloadState.MissingMandatory || (state == DownloadState.MissingOptional && optionalTimeout > 0))
		{
			ClientWaitingData wd = new ClientWaitingData();
			wd.OnFinish = onFinish;
			wd.TimeToRun = Time.timeSinceLevelLoad + optionalTimeout;
			waitingData.Add(wd);
			CoroutineHelper.Wait(optionalTimeout, () =>
				{
					state = GetDownloadState();
					if (state != DownloadState.MissingMandatory && wd.OnFinish != null)
					{
						waitingData.Remove(wd);
						wd.OnFinish();
					}
				});
		}
		else
		{
			onFinish();
		}
	}

	public void ClearStates()
	{
		List<string> filesInDatabase = localDatabase.GetFileList();
		for (int i = 0; i < filesInDatabase.Count; ++i)
		{
			RemoveRemoteFile(filesInDatabase[i], FileSource.Downloaded);
		}

		if (bundledUnpacker != null)
		{
			List<string> filesInBundledDatabase = bundledUnpackDatabase.GetFileList();
			for (int i = 0; i < filesInBundledDatabase.Count; ++i)
			{
				RemoveRemoteFile(filesInBundledDatabase[i], FileSource.Bundled);
			}

			bundledUnpackDatabase.Clear();
			bundledUnpackDatabase.Save();
		}

		localDatabase.Clear();
		localDatabase.Save();

		UpdateStatus(false);
	}

	#endregion

	#region DEBUG_DATA
	public class DebugEvent
	{
		public TelralixDebugTime Time;
		public DebugEventType Type;
		public string FileName = string.Empty;
		//for download
		public int RemoteVersion;
		public float Duration;
		//for status changed
		public RemoteFileRequirementStatus PreviousStatus;
		public RemoteFileRequirementStatus NewStatus;
		//for unpack
		public int Count;
		//for fileUnpack error event
		public RemoteFileError Error;
		public string Message = string.Empty;
		public FileSource Source;

		public override string ToString()
		{
			string val = string.Empty;
			if (Type == DebugEventType.DownloadCanceled || Type == DebugEventType.DownloadFinished)
			{
				val = "fileName=" + FileName + ", version=" + RemoteVersion + ", download time=" + Duration;
			}
			else if (Type == DebugEventType.DownloadStarted)
			{
				val = "fileName=" + FileName + ", version=" + RemoteVersion;
			}
			else if (Type == DebugEventType.FileDeleted)
			{
				val = "fileName=" + FileName + ", src=" + Source;
			}
			else if (Type == DebugEventType.StatusChanged)
			{
				val = "fileName=" + FileName + ", previous=" + PreviousStatus + ", new=" + NewStatus;
			}
			else if (Type == DebugEventType.FileUnpacked)
			{
				val = "fileName=" + FileName + ", time=" + Duration;
			}
			else if (Type == DebugEventType.FileGroupUnpacked)
			{
				val = "count=" + Count + ", time=" + Duration;
			}
			else if (Type == DebugEventType.FileUnpackError)
			{
				val = "fileName=" + FileName + ", error =" + Error + ", msg = " + Message;
			}

			return string.Format("{0,10:0.000}   {1,8} {2, -15}   {3,-0}",
								Time.GlobalTime, Time.Frame, Type.ToString(), val);
		}

		public string Serialized()
		{
			return Serialize(this);
		}

		public static string Serialize(DebugEvent evt)
		{
			return StringEncoder.EncodeStringArray(
				evt.Time.Serialize(),
				((int) evt.Type).ToString(),
				evt.FileName,
				evt.RemoteVersion.ToString(),
				StringEncoder.FloatToString(evt.Duration),
				((int) evt.PreviousStatus).ToString(),
				((int) evt.NewStatus).ToString(),
				evt.Count.ToString(),
				((int) evt.Error).ToString(),
				((int) evt.Source).ToString(),
				evt.Message
			);
		}

		public static DebugEvent Deserialize(string serialized)
		{
			string[] items = StringEncoder.DecodeStringArray(serialized);
			return new DebugEvent()
			{
				Time = TelralixDebugTime.Deserialize(items[0]),
				Type = (DebugEventType) int.Parse(items[1]),
				FileName = items[2],
				RemoteVersion = int.Parse(items[3]),
				Duration = StringEncoder.ParseFloat(items[4]),
				PreviousStatus = (RemoteFileRequirementStatus) int.Parse(items[5]),
				NewStatus = (RemoteFileRequirementStatus) int.Parse(items[6]),
				Count = int.Parse(items[7]),
				Error = (RemoteFileError) int.Parse(items[8]),
				Source = (FileSource) int.Parse(items[9]),
				Message = items[10]

			};
		}
	}

	public enum FileSource
	{
		Bundled,
		Downloaded
	}

	public enum DebugEventType
	{
		DownloadStarted = 0,
		DownloadFinished = 1,
		DownloadCanceled = 2,
		FileDeleted = 3,
		StatusChanged = 4,
		FileUnpacked = 5,
		FileUnpackError = 6,
		FileGroupUnpacked = 7,
	}

	public class DebugData
	{
		public Dictionary<string, int> DownloadQueue = new Dictionary<string, int>();
		public Dictionary<string, int> CurrentDownloads = new Dictionary<string, int>();
		public List<DebugEvent> Events = new List<DebugEvent>();
		public Dictionary<string, float> CurrentDownloadProgress = new Dictionary<string, float>();

		public DebugData(RemoteFileManager manager)
		{

		}

		public static string SerializeEventList(List<DebugEvent> events)
		{
			string[] items = new string[events.Count];
			for (int i = 0; i < events.Count; ++i)
			{
				string filename = events[i].FileName;

				if (i > 0 && events[i].FileName == events[i - 1].FileName)
				{
					events[i].FileName = "&";
				}

				items[i] = events[i].Serialized();
				events[i].FileName = filename;
			}

			return StringEncoder.EncodeStringArray(items);
		}

		public static List<DebugEvent> DeserializeEventList(string serialized)
		{
			string[] items = StringEncoder.DecodeStringArray(serialized);
			List<DebugEvent> list = new List<DebugEvent>(items.Length);
			for (int i = 0; i < items.Length; ++i)
			{
				DebugEvent d = DebugEvent.Deserialize(items[i]);
				if (list.Count > 0 && d.FileName == "&")
				{
					d.FileName = list[list.Count - 1].FileName;
				}
				list.Add(d);
			}

			return list;
		}

		[System.Diagnostics.Conditional("REMOTE_FILE_MANAGER_DEBUG")]
		public void RegisterDebugEvent(ActionDelegate<DebugEvent> createEvent)
		{
			DebugEvent ev = new DebugEvent();
			ev.Time = new TelralixDebugTime(0);
			createEvent(ev);
			Events.Add(ev);
		}
	}

	private DebugData debugData;
	#endregion

	#region PRIVATE_METHODS
	[System.Diagnostics.Conditional("REMOTE_FILE_MANAGER_DEBUG")]
	void RegisterQueueEventToDebugData(RemoteFileDownloadQueue.Event queueEvent)
	{
#if REMOTE_FILE_MANAGER_DEBUG
		DebugEvent msg = new DebugEvent();
		msg.Time = ((RemoteFileDownloadQueueEvent) queueEvent).Time;
		msg.FileName = queueEvent.File.FileName;
		if (queueEvent.Type == RemoteFileDownloadQueue.EventType.DownloadStarted)
		{
			msg.Type = DebugEventType.DownloadStarted;
		}
		else if (queueEvent.Type == RemoteFileDownloadQueue.EventType.DownloadFinished)
		{
			msg.Type = DebugEventType.DownloadFinished;
			msg.Duration = ((RemoteFileDownloadQueueEvent) queueEvent).Duration;
		}
		else if (queueEvent.Type == RemoteFileDownloadQueue.EventType.DownloadCanceled)
		{
			msg.Type = DebugEventType.DownloadCanceled;
			msg.Duration = ((RemoteFileDownloadQueueEvent) queueEvent).Duration;
		}

		debugData.RegisterDebugEvent((ev) => 
		{
			ev.Time = msg.Time; 
			ev.FileName = msg.FileName; 
			ev.Type = msg.Type; 
			ev.Duration = msg.Duration; 
		});
#endif

		UpdateQueueInDebugData(debugData);
	}

	private void ClearInternalDataBeforeUpdateStatus()
	{
		allFilesData.Clear();
		nameToFile.Clear();
	}

	private void GetRemoteFilesFromSources()
	{
		for (int i = 0; i < sources.Count; ++i)
		{
			RemoteFileDefinitionSource source = sources[i];
			RemoteFileDownloader downloader = sourceToDownloader[source];
			RemoteFileRequirementStatusResolver resolver = sourceToResolver[source];
			RemoteFileDownloadQueue queue = sourceToQueue[source];

			List<RemoteFileDefinition> definitions = source.GetRemoteDefinitions();
			for (int j = 0; j < definitions.Count; ++j)
			{
				RemoteFileDefinition definition = definitions[j];
				if (definition.MinAppVersion > applicationVersion)
				{
					continue;
				}

				if (nameToFile.ContainsKey(definition.FileName) && nameToFile[definition.FileName].Definition.RemoteVersion >= definition.RemoteVersion)
				{
					continue;
				}

				InternalFileDefinitionData data = new InternalFileDefinitionData();
				data.Definition = definition;
				data.Downloader = downloader;
				data.Resolver = resolver;
				data.Queue = queue;
				nameToFile.SetValue(definition.FileName, data);

			}
		}

		allFilesData = new List<InternalFileDefinitionData>(nameToFile.Values);
		allFiles = new List<RemoteFileDefinition>(allFilesData.Count);
		for (int i = 0; i < allFilesData.Count; ++i)
		{
			allFiles.Add(allFilesData[i].Definition);
		}
	}

	private void UpdateDownloadedVersions()
	{
		if (!wasLocalDatabaseLoaded)
		{
			localDatabase.Load();
			wasLocalDatabaseLoaded = true;
		}

		for (int i = 0; i < allFiles.Count; ++i)
		{
			allFiles[i].DownloadedVersion = localDatabase.GetVersion(allFiles[i].FileName);
		}
	}

	public enum UnpackMode
	{
		OnlyRequiredFiled,
		AllFilesOnNewApplicationVersion
	}

	public delegate void ErrorDelegate(RemoteFileManager manager, RemoteFileError error, string errorMessage);
	public ErrorDelegate OnError;

	UnpackMode unpackCondition;
	private RemoteFileError UnpackBundledFiles()
	{
		if (bundledUnpacker == null)
		{
			return RemoteFileError.NoError;
		}

		MakeFileToUnpackList();

		var before = DateTime.Now;
		RemoteFileBundledUnpacker.Result res = bundledUnpacker.Unpack(
			GetBundledFilePath,
			(fileName) =>
			{
				bundledUnpackDatabase.SetVersion(fileName, nameToFile[fileName].Definition.BundledVersion);
				bundledUnpackDatabase.Save();
			}
		);

		GenerateUnpackEvent(res, (float) (DateTime.Now - before).TotalSeconds);

		SaveUnpackedDatabase(res);

		if (res.Error != RemoteFileError.NoError && OnError != null)
		{
			OnError(this, res.Error, res.ErrorMessage);
		}

		return res.Error;
	}

	///<summary>Fill uppack list with files need to unpack</summary>
	private void MakeFileToUnpackList()
	{
		if (!unpackDatabaseLoaded)
		{
			bundledUnpackDatabase.Load();
			unpackDatabaseLoaded = true;
		}

		bundledUnpacker.StartModify();
		for (int i = 0; i < allFiles.Count; ++i)
		{
			if (allFiles[i].RemoteVersion != allFiles[i].BundledVersion)
			{
				continue;
			}

			if (unpackCondition == UnpackMode.OnlyRequiredFiled && allFiles[i].RequirementStatus != RemoteFileRequirementStatus.Mandatory && allFiles[i].RequirementStatus != RemoteFileRequirementStatus.Optional)
			{
				continue;
			}

			if (unpackCondition == UnpackMode.AllFilesOnNewApplicationVersion && lastUnpackApplicationVersion == applicationVersion)
			{
				continue;
			}

			int unpackVersion = bundledUnpackDatabase.GetVersion(allFiles[i].FileName);
			if (unpackVersion == allFiles[i].BundledVersion)
			{
				continue;
			}

			bundledUnpacker.AddFile(allFiles[i]);
		}
		bundledUnpacker.EndModify();
	}

	private void MakeFileToUnpackList(string[] fileList)
	{
		if (!unpackDatabaseLoaded)
		{
			bundledUnpackDatabase.Load();
			unpackDatabaseLoaded = true;
		}

		bundledUnpacker.StartModify();
		for (int i = 0; i < fileList.Length; ++i)
		{
			if (!nameToFile.ContainsKey(fileList[i]))
			{
				continue;
			}

			var file = nameToFile[fileList[i]];

			if (file.Definition.RemoteVersion != file.Definition.BundledVersion)
			{
				continue;
			}

			int unpackVersion = bundledUnpackDatabase.GetVersion(file.Definition.FileName);
			if (unpackVersion == file.Definition.BundledVersion)
			{
				continue;
			}

			bundledUnpacker.AddFile(file.Definition);
		}
		bundledUnpacker.EndModify();
	}

	public RemoteFileError EnsureBundledFilesUnpacked(params string[] fileList)
	{
		if (bundledUnpacker == null)
		{
			return RemoteFileError.NoError;
		}

		MakeFileToUnpackList(fileList);

		var before = DateTime.Now;
		RemoteFileBundledUnpacker.Result res = bundledUnpacker.Unpack(
			GetBundledFilePath,
			(fileName) =>
			{
				bundledUnpackDatabase.SetVersion(fileName, nameToFile[fileName].Definition.BundledVersion);
				bundledUnpackDatabase.Save();
			}
		);

		GenerateUnpackEvent(res, (float) (DateTime.Now - before).TotalSeconds);

		SaveUnpackedDatabase(res);

		if (res.Error != RemoteFileError.NoError && OnError != null)
		{
			OnError(this, res.Error, res.ErrorMessage);
		}

		return res.Error;
	}

	public void UnpackRequiredFilesAsync(RemoteFileBundledUnpacker.AsyncUnpackStatus status, ActionDelegate onFinish)
	{
		status.Result = new RemoteFileBundledUnpacker.Result();

		if (bundledUnpacker == null)
		{
			if (onFinish != null)
			{
				onFinish();
			}

			return;
		}

		MakeFileToUnpackList();

		var before = DateTime.Now;
		bundledUnpacker.UnpackAsync(status, GetBundledFilePath,
									() => 
			{
			GenerateUnpackEvent(status.Result, (float)(DateTime.Now - before).TotalSeconds);
			SaveUnpackedDatabase(status.Result);

			if (status.Result.Error != RemoteFileError.NoError)
			{
				if (OnError != null)
				{
					OnError(this, status.Result.Error, status.Result.ErrorMessage);
				}
			}
			else
			{
				lastUnpackApplicationVersion = applicationVersion;
				UserPlayerPrefs.SetInt(lastUnpackApplicationPlayerPrefsKey, lastUnpackApplicationVersion);
				UserPlayerPrefs.Save();
			}

			if (onFinish != null)
			{
				onFinish();
			}
		},
		(filename) =>
			{
				bundledUnpackDatabase.SetVersion(filename, nameToFile[filename].Definition.BundledVersion);
				bundledUnpackDatabase.Save();
			});
	}

	private void GenerateUnpackEvent(RemoteFileBundledUnpacker.Result result, float time)
	{
	}

	private void SaveUnpackedDatabase(RemoteFileBundledUnpacker.Result result)
	{
		for (int i = 0; i < result.Unpacked.Count; ++i)
		{
			bundledUnpackDatabase.SetVersion(result.Unpacked[i], nameToFile[result.Unpacked[i]].Definition.BundledVersion);
		}

		bundledUnpackDatabase.Save();
	}

	///<summary>Collect garbage file or file with terminated authorization</summary>
	private void CollectGarbage()
	{
		List<string> filesInDatabase = localDatabase.GetFileList();
		for (int i = 0; i < filesInDatabase.Count; ++i)
		{
			if (ShouldDeleteFile(filesInDatabase[i]))
			{
				RemoveRemoteFile(filesInDatabase[i], FileSource.Downloaded);
			}
		}

		if (bundledUnpacker != null)
		{
			List<string> filesInBundledDatabase = bundledUnpackDatabase.GetFileList();
			for (int i = 0; i < filesInBundledDatabase.Count; ++i)
			{
				var fileName = filesInBundledDatabase[i];

				if (!nameToFile.ContainsKey(fileName) || nameToFile[fileName].Definition.BundledVersion != bundledUnpackDatabase.GetVersion(fileName))
				{
					RemoveRemoteFile(fileName, FileSource.Bundled);
				}
			}
		}
	}

	///<summary>Remove file in our device and forgot its record from database</summary>
	private void RemoveRemoteFile(string fileName, FileSource source)
	{
		string filePath = null;
		if (source == FileSource.Downloaded)
		{
			filePath = GetDownloadedFilePath(fileName);
		}
		else
		{
			filePath = GetBundledFilePath(fileName);
		}

		if (BeforeFileOperation != null)
		{
			BeforeFileOperation(this, FileOperationType.Delete, filePath);
		}

		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}

		if (source == FileSource.Downloaded)
		{
			if (nameToFile.ContainsKey(fileName))
			{
				nameToFile[fileName].Definition.DownloadedVersion = -1;
			}

			localDatabase.SetVersion(fileName, -1);
		}
		else
		{
			bundledUnpackDatabase.SetVersion(fileName, -1);
		}

		if (AfterFileOperation != null)
		{
			AfterFileOperation(this, FileOperationType.Delete, filePath);
		}
	}

	private void RemoveUnpackedFile(string fileName)
	{
		string filePath = GetDownloadedFilePath(fileName);

		if (BeforeFileOperation != null)
		{
			BeforeFileOperation(this, FileOperationType.Delete, filePath);
		}

		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}

		if (nameToFile.ContainsKey(fileName))
		{
			nameToFile[fileName].Definition.DownloadedVersion = -1;
		}

		localDatabase.SetVersion(fileName, -1);

		if (AfterFileOperation != null)
		{
			AfterFileOperation(this, FileOperationType.Delete, filePath);
		}
	}

	///<summary>Resolve requirement status of a file based AuthorizationInfo by ResolverMethod</summary>
	private void ResolveRequirementStatus()
	{
		for (int i = 0; i < allFilesData.Count; ++i)
		{
			ResolveRequirementStatus(allFilesData[i].Resolver, allFilesData[i].Definition);
		}

		if (replaceResolver != null)
		{
			for (int i = 0; i < allFilesData.Count; ++i)
			{
				ResolveRequirementStatus(replaceResolver, allFilesData[i].Definition);
			}
		}
	}

	private void ResolveRequirementStatus(RemoteFileRequirementStatusResolver resolver, RemoteFileDefinition definition)
	{
		resolver.Resolve(ref definition);
	}

	///<summary>Make element of download queue based on there authorization and flag</summary>
	private void MakeDownloadQueue()
	{
		for (int i = 0; i < allDownloadQueues.Count; ++i)
		{
			allDownloadQueues[i].StartModify();
		}

		for (int i = 0; i < allFilesData.Count; ++i)
		{
			if (ShouldDownloadFile(allFilesData[i].Definition))
			{
				allFilesData[i].Queue.AddFileToDownload(allFilesData[i].Definition, allFilesData[i].Downloader);
			}
		}

		for (int i = 0; i < allDownloadQueues.Count; ++i)
		{
			allDownloadQueues[i].EndModify();
		}
	}

	///<summary>Determine which file should be download</summary>
	private bool ShouldDownloadFile(RemoteFileDefinition definition)
	{
		if (definition.RequirementStatus == RemoteFileRequirementStatus.Garbage || definition.RequirementStatus == RemoteFileRequirementStatus.Locked)
		{
			return false;
		}

		if (definition.DownloadStatus == RemoteDownloadStatus.UpToDate)
		{
			return false;
		}

		return true;
	}
	
	///<summary>Operation was done when file was successfully downloaded</summary>
	private void OnQueueEvent(RemoteFileDownloadQueue.Event evt)
	{
		if (evt.Type == RemoteFileDownloadQueue.EventType.DownloadFinished)
		{
			localDatabase.SetVersion(evt.File.FileName, evt.File.RemoteVersion);
			nameToFile[evt.File.FileName].Definition.DownloadedVersion = evt.File.RemoteVersion;
			localDatabase.Save();

			FileOperationType fileOpType = DownloadedFileExist(evt.File.FileName) ? FileOperationType.Modify : FileOperationType.Create;
			string fileOpPath = GetDownloadedFilePath(evt.File.FileName);
			if (BeforeFileOperation != null)
			{
				BeforeFileOperation(this, fileOpType, fileOpPath);
			}
			evt.Action.Save(fileOpPath);
			if (AfterFileOperation != null)
			{
				AfterFileOperation(this, fileOpType, fileOpPath);
			}

			CheckWaitings();
		}
		else if (evt.Type == RemoteFileDownloadQueue.EventType.DownloadFailed)
		{
			if (evt.Error != RemoteFileError.NoError)
			{
				if (OnError != null)
				{
					OnError(this, evt.Error, evt.ErrorMessage);
				}
			}
		}
	}

	///<summary>Check if our download process is done or not, otherwise continue waiting more things!</summary>
	private void CheckWaitings()
	{
		DownloadState state = GetDownloadState();
		if (state == DownloadState.MissingMandatory)
		{
			return;
		}

		List<ClientWaitingData> found = new List<ClientWaitingData>();
		if (state == DownloadState.UpToDate)
		{
			found.AddRange(waitingData);
		}
		else
		{
			for (int i = 0; i < waitingData.Count; ++i)
			{
				if (waitingData[i].TimeToRun <= Time.timeSinceLevelLoad)
				{
					found.Add(waitingData[i]);
				}
			}
		}

		for (int i = 0; i < found.Count; ++i)
		{
			Scheduler.Instance.CancelTask(found[i].SchedulerTaskID);
			waitingData.Remove(found[i]);
			ActionDelegate act = found[i].OnFinish;
			found[i].OnFinish = null;
			act();
		}
	}

	///<summary>Determine the progress of current downloading queues</summary>
	private DownloadState GetDownloadState()
	{
		List<string> remainsFiles = new List<string>();

		for (int i = 0; i < allDownloadQueues.Count; ++i)
		{
			remainsFiles.AddRange(allDownloadQueues[i].GetCurrentDownloads());
			remainsFiles.AddRange(allDownloadQueues[i].GetFilesInQueue());
		}

		int count = 0;
		for (int i = 0; i < remainsFiles.Count; ++i)
		{
			if (nameToFile[remainsFiles[i]].Definition.RequirementStatus == RemoteFileRequirementStatus.Mandatory)
			{
				return DownloadState.MissingMandatory;
			}
			else if (nameToFile[remainsFiles[i]].Definition.RequirementStatus == RemoteFileRequirementStatus.Optional)
			{
				++count;
			}
		}

		return count > 0 ? DownloadState.MissingOptional : DownloadState.UpToDate;
	}

	///<summary>Determine if should delete file from device</summary>
	private bool ShouldDeleteFile(string fileName)
	{
		int version = localDatabase.GetVersion(fileName);
		if (version < 0)
		{
			return false;
		}

		if (!nameToFile.ContainsKey(fileName))
		{
			return true;
		}

		if (nameToFile[fileName].Definition.RequirementStatus == RemoteFileRequirementStatus.Garbage)
		{
			return true;
		}

		int bundledVersion = nameToFile[fileName].Definition.BundledVersion;
		if (bundledVersion >= version)
		{
			return true;
		}

		return false;
	}

	private bool DownloadedFileExist(string fileName)
	{
		return File.Exists(GetDownloadedFilePath(fileName));
	}

	private void UpdateQueueInDebugData(DebugData debugData)
	{
		debugData.DownloadQueue.Clear();
		debugData.CurrentDownloads.Clear();
		for (int i = 0; i < allDownloadQueues.Count; ++i)
		{
			var items = allDownloadQueues[i].GetFilesInQueue();
			for (int j = 0; j < items.Count; ++j)
			{
				debugData.DownloadQueue.SetValue(items[j], i);
			}

			var downloadingItems = allDownloadQueues[i].GetCurrentDownloads();
			for (int j = 0; j < downloadingItems.Count; ++j)
			{
				debugData.CurrentDownloads.SetValue(downloadingItems[j], i);
			}
		}
	}

	public DebugData GetDebugData()
	{
		debugData.CurrentDownloadProgress.Clear();
		foreach (string fileName in debugData.CurrentDownloads.Keys)
		{
			debugData.CurrentDownloadProgress.SetValue(fileName, allDownloadQueues[debugData.CurrentDownloads[fileName]].GetDownloadProgress(fileName));
		}
		return debugData;
	}

	public RemoteFileDefinition GetFileDefinitionByName(string fileName)
	{
		if (nameToFile.ContainsKey(fileName))
		{
			return nameToFile[fileName].Definition;
		}
		else
		{
			return null;
		}
	}

	public string GetDownloadedFilePath(string fileName)
	{
		return CombineInsideFolder(Application.persistentDataPath, fileName);
	}

	public string GetBundledFilePath(string fileName)
	{
		return CombineInsideFolder(Path.Combine(Application.persistentDataPath, "BUNDLED"), fileName);
	}

	private static string CombineInsideFolder(string baseFolder, string fileName)
	{
		string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
		string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
		string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
		if (!fullPath.StartsWith(prefix, StringComparison.Ordinal))
		{
			throw new ArgumentException("File name resolves outside of its data folder: " + fileName, "fileName");
		}

		return Path.Combine(baseFolder, fileName);
	}

	public float GetDownloadProgress()
	{
		return GetDownloadProgress(Predicates<RemoteFileDefinition>.All);
	}

	public float GetDownloadProgress(string customType)
	{
		return GetDownloadProgress((def) => def.CustomType == customType);
	}

	public float GetDownloadProgress(Predicate<RemoteFileDefinition> predicate)
	{
		var remainsFiles = new List<string>();
		for (int i = 0; i < allDownloadQueues.Count; ++i)
		{
			remainsFiles.AddRange(allDownloadQueues[i].GetFilesInQueue());
			remainsFiles.AddRange(allDownloadQueues[i].GetCurrentDownloads());
		}

		long totalSize = 0;
		long currentSize = 0;

		for (int i = 0; i < remainsFiles.Count; ++i)
		{
			RemoteFileDefinition definition = nameToFile[remainsFiles[i]].Definition;
			if (predicate != null && !predicate(definition))
			{
				continue;
			}

			totalSize += definition.Size;
			currentSize += (long) (nameToFile[remainsFiles[i]].Queue.GetDownloadProgress(definition.FileName) * definition.Size);
		}

		if (totalSize == 0)
		{
			return 1;
		}

		return (float) currentSize / totalSize;
	}
	#endregion

	public enum DownloadState
	{
		MissingMandatory,
		MissingOptional,
		UpToDate
	}

	private RemoteFileRequirementStatusResolver defaultResolver;
	private ReplaceRemoteFileRequirementStatusResolver replaceResolver;
	private int applicationVersion;
	private int lastUnpackApplicationVersion;

	private string lastUnpackApplicationPlayerPrefsKey = "LAST_UNPACK_VERSION";

	private RemoteFileDownloader defaultDownloader;

	private class ClientWaitingData
	{
		public ActionDelegate OnFinish;
		public float TimeToRun;
		public int SchedulerTaskID;
	}

	private class InternalFileDefinitionData
	{
		public RemoteFileDefinition Definition;
		public RemoteFileRequirementStatusResolver Resolver;
		public RemoteFileDownloader Downloader;
		public RemoteFileDownloadQueue Queue;
	}

	public delegate void FileOperationDelegate(RemoteFileManager manager, FileOperationType type, string filePath);
	public enum FileOperationType
	{
		Create,
		Modify,
		Delete
	}
	public FileOperationDelegate BeforeFileOperation;
	public FileOperationDelegate AfterFileOperation;
}
