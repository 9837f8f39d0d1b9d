/// <summary>
/// Requirement states of a remote file, from NotRequired through Locked.
/// </summary>
public enum RemoteFileRequirementStatus
{
	NotRequired,
	Mandatory,
	Optional,
	WillBeRequired,
	Garbage,
	Undefinied,
	Locked
}
