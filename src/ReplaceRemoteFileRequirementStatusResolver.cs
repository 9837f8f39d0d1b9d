/*
 * Resolver that overrides a file's requirement status from a per-file-name table filled through
 * SetStatus. Files with an entry get that status on Resolve; files without one keep whatever
 * status they already had.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReplaceRemoteFileRequirementStatusResolver : RemoteFileRequirementStatusResolver
{
    bool manageUnknownStatus;
    Dictionary<string, RemoteFileRequirementStatus> fileNameToStatus = new Dictionary<string, RemoteFileRequirementStatus>();

    public ReplaceRemoteFileRequirementStatusResolver(bool manageUnknownStatus)
    {
        this.manageUnknownStatus = manageUnknownStatus;
    }

    public override void Resolve(ref RemoteFileDefinition fileDefinition)
    {
        if (!manageUnknownStatus && !fileNameToStatus.ContainsKey(fileDefinition.FileName)) return;

        if (fileNameToStatus.ContainsKey(fileDefinition.FileName))
        {
            fileDefinition.RequirementStatus = fileNameToStatus[fileDefinition.FileName];
        }
    }

    public virtual RemoteFileRequirementStatus GetStatus(string fileName)
    {
        if (fileNameToStatus.ContainsKey(fileName)) return fileNameToStatus[fileName];
        // Undefinied stands for having no entry, both here and in SetStatus.
        return RemoteFileRequirementStatus.Undefinied;
    }

    public virtual void SetStatus(string fileName, RemoteFileRequirementStatus status)
    {
        // Setting Undefinied removes the entry instead of storing it. The table then holds only
        // real overrides, and GetStatus reports Undefinied again.
        if (status == RemoteFileRequirementStatus.Undefinied)
        {
            if (fileNameToStatus.ContainsKey(fileName)) fileNameToStatus.Remove(fileName);
        }
        else
        {
            fileNameToStatus.SetValue(fileName, status);
        }
    }
}
