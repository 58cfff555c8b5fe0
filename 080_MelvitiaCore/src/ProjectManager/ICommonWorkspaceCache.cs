/*
 * Exposes projects cached in the current session, listed together or fetched by project id.
 */
using System.Collections.Generic;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.ProjectManager
{
	internal interface ICommonWorkspaceCache
	{
		IEnumerable<IProject> AllProjectsCachedThisSession { get; }
		IProject GetProjectCachedThisSessionById(ProjectId id);
	}
}
