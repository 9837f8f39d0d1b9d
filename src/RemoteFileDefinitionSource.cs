/*
 * Abstract provider that returns the current list of remote file definitions.
 */
using System.Collections.Generic;

public abstract class RemoteFileDefinitionSource {
	public abstract List<RemoteFileDefinition> GetRemoteDefinitions();
}
