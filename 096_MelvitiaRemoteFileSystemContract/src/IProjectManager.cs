using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>
/// Manages Projects and Hub under Common Workspaces
/// </summary>
public interface IProjectManager
{
    /// <summary>
    /// Raised after GetProjectsAsync succeeds, carrying the same projects it returns.
    /// </summary>
    event Action<IEnumerable<IProject>> GetProjectsSucceeded;

    /// <summary>
    /// Raised after GetProjectAsync succeeds for a single project.
    /// </summary>
    event Action<IProject> GetProjectSucceeded;

    /// <summary>
    /// Raised after GetHubsAsync succeeds; listeners can refresh without making their own request.
    /// </summary>
    event Action<IEnumerable<IHub>> GetHubsSucceeded;

    /// <summary>
    /// Gets a list of Common Workspace projects, the drive type for this will be mapped to D360 drive type
    /// if the provided drive type maps to a non existent drive type D360 hubs will be queried by default
    /// </summary>
    Task<IEnumerable<IProject>> GetProjectsAsync(string driveType = null);

    /// <summary>
    /// Gets a Common Workspace projects by project id
    /// </summary>
    Task<IProject> GetProjectAsync(ProjectId projectId);

    /// <summary>
    /// Gets a list of Common Workspace hubs, the drive type for this will be mapped to D360 drive type
    /// if the provided drive type maps to a non existent drive type D360 hubs will be queried by default
    /// </summary>
    Task<IEnumerable<IHub>> GetHubsAsync(string driveType = null);

    /// <summary>
    /// Gets all projects and hubs for project ids.
    /// </summary>
    Task<ICommonWorkspaceProjectsAndHubs> GetProjectsAndHubsAsync(IEnumerable<ProjectId> projectIds);
}
