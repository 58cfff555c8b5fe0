/*
 * Holds the shared projects-and-hubs object together with three lookup tables: hub id to remote
 * item, project id to remote item, and hub id to drive type. Each getter returns the stored value,
 * or null when the id is not in its table.
 */
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Collections.Generic;

namespace Melvitia.Core
{
	internal sealed class RemoteFileSystemProjectsAndHubs : IRemoteFileSystemProjectsAndHubsProvider
	{
		public RemoteFileSystemProjectsAndHubs(
			ICommonWorkspaceProjectsAndHubs projectsAndHubs,
			IReadOnlyDictionary<string, IRemoteFileSystemItem> hubItemsByHubId,
			IReadOnlyDictionary<ProjectId, IRemoteFileSystemItem> projectItemsByProjectId,
			IReadOnlyDictionary<string, string> driveTypeByHubId)
		{
			// A null projects-and-hubs argument throws ArgumentNullException before any field is
			// assigned.
			ProjectsAndHubs = projectsAndHubs ?? throw new ArgumentNullException(nameof(projectsAndHubs));
			_hubItemsByHubId = hubItemsByHubId;
			_projectItemsByProjectId = projectItemsByProjectId;
			_driveTypeByHubId = driveTypeByHubId;
		}

		public ICommonWorkspaceProjectsAndHubs ProjectsAndHubs { get; }

		private IReadOnlyDictionary<string, IRemoteFileSystemItem> _hubItemsByHubId;

		private IReadOnlyDictionary<ProjectId, IRemoteFileSystemItem> _projectItemsByProjectId;

		private IReadOnlyDictionary<string, string> _driveTypeByHubId;

		public IRemoteFileSystemItem GetRemoteFileSystemItemForProjectId(ProjectId projectId)
		{
			// If the project id is missing, TryGetValue leaves item as null, and that null is
			// returned to the caller.
			_projectItemsByProjectId.TryGetValue(projectId, out var item);
			return item;
		}

		public IRemoteFileSystemItem GetRemoteFileSystemItemForHubId(string hubId)
		{
			_hubItemsByHubId.TryGetValue(hubId, out var item);
			return item;
		}

		public string GetDriveTypeForHubId(string hubId)
		{
			_driveTypeByHubId.TryGetValue(hubId, out var driveType);
			return driveType;
		}
	}
}
