using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autodesk.A360.Client.Entities;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.Extensions;
using Autodesk.WipDm.Client.Entities;
using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.Connections.A360;
using Melvitia.Connector.Forge.Common.Paths;
using Folder = Autodesk.WipDm.Client.Entities.Folder;
using Item = Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.Item;
using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;

namespace Melvitia.Connector.Forge.Common;

/// <summary>
/// Utility class for getting project names and project folders from URN/titles
/// </summary>
public class ProjectNameManager : IProjectNameManager
{
    private readonly IWipConnection _wipConnection;
    private readonly IA360Connection _a360Connection;
    private readonly string _hubId;

    // Project maps path URN prefix to project title. Uses OrdinalIgnoreCase because URN is case insensitive.
    private readonly ConcurrentDictionary<string, string> _pathPrefixToTitles = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Each title keeps only the first project loaded with it. Other projects sharing that title
    /// are not stored here.
    /// </summary>
    private readonly ConcurrentDictionary<string, Project> _projectsByTitle = new ConcurrentDictionary<string, Project>(StringComparer.OrdinalIgnoreCase);
    private readonly ConcurrentDictionary<string, Project> _projectsByUrn = new ConcurrentDictionary<string, Project>(StringComparer.OrdinalIgnoreCase);
    private readonly ConcurrentDictionary<string, Folder> _foldersByUrn = new ConcurrentDictionary<string, Folder>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// This holds the project kept for a title once a second project with the same title appears.
    /// It is only read or written under _refreshCacheLock.
    /// </summary>
    private readonly HashSet<Project> _projectsWithDuplicateTitles = new HashSet<Project>();

    // _refreshCacheLock is to ensure that only one thread refreshes the _projectCache at a time, while the other threads wait for it to complete
    private readonly object _refreshCacheLock = new object();

    /// <summary>
    /// Create a new instance of the ProjectNameManager class given a <see cref="Melvitia.Connector.Forge.Common.Connections.IWipConnection"/> 
    /// and <see cref="Melvitia.Connector.Forge.Common.Connections.A360.IA360Connection"/>
    /// </summary>
    /// <param name="wipConnection">The WipConnection</param>
    /// <param name="a360Connection">The A360Connection</param>
    /// <param name="hubId">The hub id for the projects</param>
    internal ProjectNameManager(IWipConnection wipConnection, IA360Connection a360Connection, string hubId)
    {
        _hubId = hubId;
        _wipConnection = wipConnection;
        _a360Connection = a360Connection;
    }

    public static string GetProjectTitleFromRelativePath(RelativePath relativePath)
    {
        // The first backslash segment is taken as the title, e.g. "Abc\x\y" gives "Abc".
        return relativePath.Value.Split('\\')[0];
    }

    /// <summary>
    /// Replaces the starting URN path prefix of the given path string with the project title.
    /// For example: path "wipprod://xxx/yyy" might be converted to "Abc/yyy" if "wipprod://xxx" is the urn of the "Abc" project.
    /// If no cached prefix matches, the project cache is reloaded and the lookup is retried.
    /// </summary>
    /// <param name="path">The path to be converted</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>A path where each project URN is replaced by corresponding project title</returns>
    public string ReplaceProjectPathWithTitle(string path, CancellationToken cancellationToken)
    {
        // The lock keeps a reload from clearing the map while it is being scanned. Every caller
        // waits until the lookup and any refresh are done.
        lock (_refreshCacheLock)
        {
            foreach (var pathPrefixToTitle in _pathPrefixToTitles)
            {
                string result = ReplaceProjectPathWithTitle(path, pathPrefixToTitle.Key, pathPrefixToTitle.Value);
                if (result != null)
                {
                    return result;
                }
            }

            // no match was found from project cache; try refreshing project cache
            ReloadProjectCache(cancellationToken);

            foreach (var pathPrefixToTitle in _pathPrefixToTitles)
            {
                string result = ReplaceProjectPathWithTitle(path, pathPrefixToTitle.Key, pathPrefixToTitle.Value);
                if (result != null)
                {
                    return result;
                }
            }

            // Throws when the path matches no project even after a reload.
            throw new ArgumentOutOfRangeException("Invalid project in path: " + path);
        }
    }

    private static string ReplaceProjectPathWithTitle(string path, string prefix, string title)
    {
        // Project with shorter root path could be a substring of one with longer path; e.g. a/b/cd and a/b/c.
        // So need to append a '/' at the end of prefix in that case. Otherwise 'a/b/cd' will start with 'a/b/c'. 
        // On the other hand, a root folder path may not end with a '/'; e.g. folder root path wipprod://xxx/yyy
        // has title name Abc; if folder wipprod://xxx/yyy has a child wipprod://xxx/yyy/zzz, then child path 
        // should be Abc/zzz not Abczzz.

        if (path.Equals(prefix, StringComparison.OrdinalIgnoreCase))
        {
            // An exact match, with or without the trailing slash the cache trims, maps to the bare
            // title.
            return title;
        }

        if (!prefix.EndsWith("/", StringComparison.InvariantCulture))
        {
            prefix += "/";
        }

        if (path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
        {
            return title + '/' + path.Remove(0, prefix.Length);
        }

        return null;
    }

    private Project GetProjectFromUrn(string projectUrn, CancellationToken cancellationToken)
    {
        if (_projectsByUrn.TryGetValue(projectUrn, out Project project))
        {
            return project;
        }

        // A cache miss reloads every project of the hub before giving up.
        ReloadProjectCache(cancellationToken);

        if (_projectsByUrn.TryGetValue(projectUrn, out project))
        {
            return project;
        }

        // No project with the urn can ever be found.
        throw new ArgumentOutOfRangeException("Invalid project: " + projectUrn);
    }

    /// <summary>
    /// Gets the project name based on the project URN
    /// </summary>
    /// <param name="projectUrn">The urn to lookup</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>The project title</returns>
    public string GetProjectTitleFromUrn(string projectUrn, CancellationToken cancellationToken)
    {
        return GetProjectFromUrn(projectUrn, cancellationToken).Attributes.Name;
    }

    /// <summary>
    /// Gets the WIP DM folder based for the project URN
    /// </summary>
    /// <param name="executionContext">The execution context of the request</param>
    /// <param name="projectUrn">The urn to lookup</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>The WIP DM project folder</returns>
    public Folder GetFolderFromUrn(ExecutionContext executionContext, string projectUrn, CancellationToken cancellationToken)
    {
        if (_foldersByUrn.TryGetValue(projectUrn, out Folder project))
        {
            return project;
        }

        // The folder cache is filled lazily, and it is emptied on every project reload.
        project = _wipConnection.GetFolder(Urn.FromString(projectUrn), executionContext.GetRequestId(), cancellationToken);
        Util.SetProjectFolder(project);
        _foldersByUrn[projectUrn] = project;
        return project;
    }

    public Item GetProjectItemFromUrn(string projectUrn, CancellationToken cancellationToken)
    {
        Item projectItem = null;

        Project project = GetProjectFromUrn(projectUrn, cancellationToken);

        // GetProjectFromUrn throws instead of returning null, so this branch always runs.
        if (project != null)
        {
            return ItemFactory.CreateItem(project, false);
        }

        return projectItem;
    }

    /// <summary>
    /// Gets the project urn based on project title.
    /// </summary>
    /// <param name="projectTitle">The project title to get the urn from</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>The urn for the project</returns>
    public string GetProjectUrnFromTitle(string projectTitle, CancellationToken cancellationToken)
    {
        string projectUrn = GetProjectUrnFromTitleIfExists(projectTitle, cancellationToken);

        if (projectUrn == null)
        {
            throw new ArgumentOutOfRangeException("Invalid project title: " + projectTitle);
        }

        return projectUrn;
    }

    /// <summary>
    /// Gets the project urn based on project title. Returns null if title doesn't have corresponding project.
    /// </summary>
    /// <param name="projectTitle">The project title to get the urn from</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>The urn for the project if the project with give title is found; otherwise null</returns>
    public string GetProjectUrnFromTitleIfExists(string projectTitle, CancellationToken cancellationToken)
    {
        lock (_refreshCacheLock)
        {
            if (_projectsByTitle.TryGetValue(projectTitle, out Project project))
            {
                // Lookups are case-insensitive. A shared title resolves to the first project
                // loaded with it.
                return project.RootFolderUrn.ToString();
            }

            ReloadProjectCache(cancellationToken);

            if (_projectsByTitle.TryGetValue(projectTitle, out project))
            {
                return project.RootFolderUrn.ToString();
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the virtual Items under the which reference the root URN's.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>A collection of <see cref="Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.Item"/></returns>
    public Item[] GetRootProjects(CancellationToken cancellationToken)
    {
        // The reload happens outside the lock. The snapshot below is taken under the lock, so
        // items are built from a consistent copy.
        ReloadProjectCache(cancellationToken);
        var loadedItems = new List<Item>();

        List<Project> projects;
        HashSet<Project> projectsWithDuplicateTitles;

        lock (_refreshCacheLock)
        {
            // Only one project per title is listed. Those marked as duplicates are flagged so
            // their items can be told apart.
            projects = new List<Project>(_projectsByTitle.Values);
            projectsWithDuplicateTitles = new HashSet<Project>(_projectsWithDuplicateTitles);
        }

        foreach (Project project in projects)
        {
            bool hasDuplicateTitle = projectsWithDuplicateTitles.Contains(project);
            loadedItems.Add(ItemFactory.CreateItem(project, hasDuplicateTitle));
        }

        return loadedItems.ToArray();
    }

    /// <summary>
    /// Reloads the project cache with the projects of the hub.
    /// </summary>
    private void ReloadProjectCache(CancellationToken cancellationToken)
    {
        // The network call is made before taking the lock, so readers are not blocked while it
        // runs. A failure here leaves the old cache untouched.
        ProjectsWithIncludedData projectsWithIncludedData = _a360Connection.GetProjectsWithIncludedData(_hubId, cancellationToken);

        lock (_refreshCacheLock)
        {
            // All maps are cleared together so they never mix data from two loads.
            _projectsByTitle.Clear();
            _projectsByUrn.Clear();
            _pathPrefixToTitles.Clear();
            _foldersByUrn.Clear();
            _projectsWithDuplicateTitles.Clear();

            foreach (var project in projectsWithIncludedData.Projects)
            {
                // Single throws unless exactly one included folder matches the project's root
                // folder.
                var folder = projectsWithIncludedData.Folders.Single(p => p.Urn.Equals(project.RootFolderUrn));
                // The trailing slash is trimmed so that prefix matching can add exactly one slash
                // back.
                string pathPrefix = folder.Attributes.Path.TrimEnd('/');

                _pathPrefixToTitles[pathPrefix] = project.Attributes.Name;
                _projectsByUrn[project.RootFolderUrn.ToString()] = project;

                if (_projectsByTitle.TryGetValue(project.Attributes.Name, out Project projectWithDuplicateTitle))
                {
                    // A second project with the same title marks the first one as a duplicate. The
                    // same project returned twice does not.
                    if (!string.Equals(project.Id, projectWithDuplicateTitle.Id, StringComparison.Ordinal))
                    {
                        _projectsWithDuplicateTitles.Add(projectWithDuplicateTitle);
                    }
                }
                else
                {
                    _projectsByTitle[project.Attributes.Name] = project;
                }
            }
        }
    }
}
