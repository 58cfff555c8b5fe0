/*
 * Indexes a fixed set of projects and hubs so callers can find a project by id and resolve the hub
 * that owns it. Projects are keyed by ProjectId and hubs by id ignoring case, and a project's
 * HubUrn is looked up among the hub ids. Lookups return null rather than throwing when nothing
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.Common;

/// <inheritdoc />
internal sealed class CommonWorkspaceProjectsAndHubs : ICommonWorkspaceProjectsAndHubs
{
    /// <summary>
    /// An empty instance of <see cref="CommonWorkspaceProjectsAndHubs"/>.
    /// </summary>
    public static readonly CommonWorkspaceProjectsAndHubs Empty = new CommonWorkspaceProjectsAndHubs(Array.Empty<IProject>(), Array.Empty<IHub>());

    private readonly IReadOnlyDictionary<ProjectId, IProject> _projectsById;
    private readonly IReadOnlyDictionary<string, IHub> _hubsById;

    /// <summary>
    /// Constructor to convert B360 info from <see cref="IDataTeamProjectProvider"/> to <see cref="IProject"/> and <see cref="IHub"/>
    /// </summary>
    /// <param name="projects">The projects.</param>
    /// <param name="hubs">The hubs.</param>
    public CommonWorkspaceProjectsAndHubs(IEnumerable<IProject> projects, IEnumerable<IHub> hubs)
    {
        Check.IsNotNull(projects, nameof(projects));
        Check.IsNotNull(hubs, nameof(hubs));

        // ToDictionary throws ArgumentException on duplicate keys, so every project id must be
        // unique.
        _projectsById = projects.ToDictionary(p => p.Id);
        // Hub ids that differ only in case, such as "Hub1" and "HUB1", count as duplicates and
        // make construction throw.
        _hubsById = hubs.ToDictionary(h => h.Id, StringComparer.OrdinalIgnoreCase);

        Projects = [.. _projectsById.Values];

        Hubs = [.. _hubsById.Values];
    }

    /// <inheritdoc />
    public IReadOnlyCollection<IProject> Projects { get; }

    /// <inheritdoc />
    public IReadOnlyCollection<IHub> Hubs { get; }

    /// <inheritdoc />
    public IHub? GetHubForProject(IProject project)
    {
        // When no hub id matches the HubUrn, TryGetValue leaves hub null, so null is returned.
        _ = _hubsById.TryGetValue(project.HubUrn, out var hub);
        return hub;
    }

    /// <inheritdoc />
    public IProject? GetProject(ProjectId projectId)
    {
        _ = _projectsById.TryGetValue(projectId, out var project);
        return project;
    }

    /// <inheritdoc />
    public IHub? GetHubForProjectId(ProjectId projectId)
    {
        // Returns null both for an unknown project id and for a known project whose hub is not in
        // the set.
        var project = this.GetProject(projectId);
        if (project != null)
        {
            return this.GetHubForProject(project);
        }
        return null;
    }
}
