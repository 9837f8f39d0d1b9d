/// <summary>
/// Decides how much the game needs each remote file by setting its RequirementStatus.
/// </summary>
public abstract class RemoteFileRequirementStatusResolver
{
	public abstract void Resolve(ref RemoteFileDefinition fileDefinition);
}
