/*
 * Holds what is known about one remote file: its source, its remote, downloaded and bundled
 * versions, size, checksum, priority, tags and requirement state. Two read-only properties derive
 * values from these fields. LocalVersion picks the version present on the device, and
 * DownloadStatus compares that version with the remote one. Version fields use -1 for "none", and
 * Clone returns an independent copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class RemoteFileDefinition {
	
	public const int DefaultPriority = 100;
	
	private string customType = string.Empty;
	
	private string fileName = string.Empty;
	private string url = string.Empty;
	private string customData = string.Empty;
	
	private int remoteVersion = 0;
	/// <summary>
	/// -1 means there is no downloaded copy, and LocalVersion treats any negative value the same
	/// way.
	/// </summary>
	private int downloadedVersion = -1;
	private int bundledVersion = -1;
	private int minAppVersion = -1;
	
	private long size = 0;
	private string md5 = string.Empty;
	
	private int priority = DefaultPriority;
	
	/// <summary>
	/// This is the stored status; the RequirementStatus getter returns Garbage instead while the
	/// file is deprecated.
	/// </summary>
	private RemoteFileRequirementStatus requirementStatus = RemoteFileRequirementStatus.Garbage;
	
	private bool isDeprecated = false;
	
	private List<string> tags = new List<string>();
	
	// PROPERTIES
	public string CustomType {
		get {
			return customType;
		}
		set {
			customType = value;
		}
	}

	public string FileName {
		get {
			return fileName;
		}
		set {
			fileName = value;
		}
	}

	public string Url {
		get {
			return url;
		}
		set {
			url = value;
		}
	}
	
	public string CustomData {
		get {
			return customData;
		}
		set {
			customData = value;
		}
	}

	public int RemoteVersion {
		get {
			return remoteVersion;
		}
		set {
			remoteVersion = value;
		}
	}
	
	public int DownloadedVersion {
		get {
			return downloadedVersion;
		}
		set {
			downloadedVersion = value;
		}
	}
	
	/// <summary>
	/// The downloaded copy wins over the bundled one. For example, downloaded -1 with bundled 2
	/// gives 2, downloaded 4 with bundled 2 gives 4, and both negative gives -1.
	/// </summary>
	public int LocalVersion {
		get {
			if(DownloadedVersion >= 0) {
				return DownloadedVersion;
			} else if(BundledVersion >= 0) {
				return BundledVersion;
			} else {
				return -1;
			}
		}
	}

	public int BundledVersion {
		get {
			return bundledVersion;
		}
		set {
			bundledVersion = value;
		}
	}

	public int MinAppVersion {
		get {
			return minAppVersion;
		}
		set {
			minAppVersion = value;
		}
	}
	
	public int Priority {
		get {
			return priority;
		}
		set {
			priority = value;
		}
	}
	
	public RemoteFileRequirementStatus RequirementStatus {
		get {
			// Deprecation overrides the stored status without changing it, so clearing
			// IsDeprecated brings the stored value back.
			if(IsDeprecated) {
				return RemoteFileRequirementStatus.Garbage;
			} else {
				return requirementStatus;
			}
		}
		set {
			requirementStatus = value;
		}
	}

	public RemoteDownloadStatus DownloadStatus {
		get {
			// Only exact equality counts as up to date: local 3 with remote 4 is OutOfDate, and so
			// is local 5 with remote 4.
			if(LocalVersion == -1) { 
				return RemoteDownloadStatus.NotDownloaded;
			} else if(LocalVersion == remoteVersion) {
				return RemoteDownloadStatus.UpToDate;
			} else {
				return RemoteDownloadStatus.OutOfDate;
			}
		}
	}

	public long Size {
		get {
			return size;
		}
		set {
			size = value;
		}
	}

	public string MD5 {
		get {
			return md5;
		}
		set {
			md5 = value;
		}
	}
	
	public bool IsDeprecated {
		get {
			return isDeprecated;
		}
		set {
			isDeprecated = value;
		}
	}
	
	public List<string> Tags {
		get {
			return tags;
		}
		// The setter stores the given list itself, so later changes made by the caller show up
		// here.
		set {
			tags = value;
		}
	}
	
	// METHODS
	
	public RemoteFileDefinition Clone() {
		// Copies every field, and copies the tags into a new list so that editing the clone's tags
		// leaves this definition untouched.
		return new RemoteFileDefinition {
			customType = this.customType,
			fileName = this.fileName,
			url = this.url,
			customData = this.customData,
			remoteVersion = this.remoteVersion,
			downloadedVersion = this.downloadedVersion,
			bundledVersion = this.bundledVersion,
			minAppVersion = this.minAppVersion,
			size = this.size,
			md5 = this.md5,
			priority = this.priority,
			requirementStatus = this.requirementStatus,
			isDeprecated = this.isDeprecated,
			tags = new List<string>(this.tags)
		};
	}
}
