/*
 * Resolver that stamps every file definition it receives with the one requirement status fixed at
 * construction, whatever the file.
 */
using UnityEngine;

public class ConstantRemoteFileRequirementStatusResolver : RemoteFileRequirementStatusResolver
{
    private RemoteFileRequirementStatus status;

    public ConstantRemoteFileRequirementStatusResolver(RemoteFileRequirementStatus status)
    {
        this.status = status;
    }

    public override void Resolve(ref RemoteFileDefinition fileDefinition)
    {
        fileDefinition.RequirementStatus = status;
    }
}
