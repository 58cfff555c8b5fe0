/*
 * Maps workspace hubs and projects to the remote file system items that stand for them.
 * CreateAsync collects the distinct drive types, lists each drive's root folder concurrently to
 * find hub items, then lists each matched hub's children concurrently to find project items. The
 * resolved remote file system decides matches through IsHubMatch and IsProjectMatch. A hub or
 * project with no matching item is left out instead of failing the build. The matches and the
 * hub-to-drive-type map are wrapped in a RemoteFileSystemProjectsAndHubs result.
 */
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.Core;

internal sealed class RemoteFileSystemProjectsAndHubsFactory(
    IRemoteFileSystemResolver remoteFileSystemResolver,
    IRemoteFileSystemCommonFactory remoteFileSystemCommonFactory) : IRemoteFileSystemProjectsAndHubsFactory
{
    private IRemoteFileSystemResolver _remoteFileSystemResolver = remoteFileSystemResolver;
    private IRemoteFileSystemCommonFactory _remoteFileSystemCommonFactory = remoteFileSystemCommonFactory;

    /// <summary>
    /// Shared empty result, built once per factory, for when there is nothing to map; its
    /// dictionaries use the same comparers as a populated result, so callers see the same lookup
    /// rules either way.
    /// </summary>
    private readonly IRemoteFileSystemProjectsAndHubsProvider _empty =
        new RemoteFileSystemProjectsAndHubs(
            remoteFileSystemCommonFactory.EmptyCommonWorkspaceProjectsAndHubs,
            new Dictionary<string, IRemoteFileSystemItem>(StringComparer.OrdinalIgnoreCase),
            new Dictionary<ProjectId, IRemoteFileSystemItem>(),
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));

    private sealed record HubRemoteFileSystemItem(string HubId, string DriveType, IRemoteFileSystemItem HubItem);

    private sealed record ProjectRemoteFileSystemItem(ProjectId ProjectId, IRemoteFileSystemItem ProjectItem);

    private sealed record HubChildrenItems(string HubId, IEnumerable<RemoteFileSystemItem> Children);

    private sealed record DriveTypeHubItems(string DriveType, IEnumerable<RemoteFileSystemItem> Items);

    public async Task<IRemoteFileSystemProjectsAndHubsProvider> CreateAsync(
        ICommonWorkspaceProjectsAndHubs projectsAndHubs,
        CancellationToken ct)
    {
        // With no projects there is nothing to resolve, so every remote call is skipped.
        if (projectsAndHubs.Projects.Count == 0)
        {
            return _empty;
        }

        var driveTypes = GetDistinctDriveTypes(projectsAndHubs.Hubs);
        // Reached when every hub has a null drive type, leaving no file system to query.
        if (driveTypes.Count == 0)
        {
            return _empty;
        }

        // One root listing per distinct drive type rather than per hub, so two hubs on the same
        // drive type share one request.
        var hubItemsByDriveType = await GetRemoteFileSystemHubsAsync(driveTypes, ct).ConfigureAwait(false);

        // Each call yields zero or one item, so SelectMany drops hubs whose drive type is null or
        // that matched no root item.
        var hubItems =
            projectsAndHubs.Hubs.SelectMany(hub => TryCreateHubRemoteFileSystemItem(hub, hubItemsByDriveType)).ToList();

        // Hub ids must be unique ignoring case, otherwise ToDictionary throws.
        var hubItemsByHubId = hubItems.ToDictionary(h => h.HubId, h => h.HubItem, StringComparer.OrdinalIgnoreCase);
        var driveTypeByHubId = hubItems.ToDictionary(h => h.HubId, h => h.DriveType, StringComparer.OrdinalIgnoreCase);

        // Only matched hubs are listed, so a project under an unmatched hub finds no entry here
        // later.
        var childrenByHubId = await GetHubChildrenAsync(hubItems, ct).ConfigureAwait(false);

        // Each ProjectId may appear once in the results, since ToDictionary throws on a repeated
        // key.
        var projectItems = projectsAndHubs.Projects
            .SelectMany(project => TryCreateProjectRemoteFileSystemItem(
                project,
                projectsAndHubs,
                driveTypeByHubId,
                childrenByHubId))
            .ToDictionary(p => p.ProjectId, p => p.ProjectItem);

        return new RemoteFileSystemProjectsAndHubs(projectsAndHubs, hubItemsByHubId, projectItems, driveTypeByHubId);
    }

    private static IReadOnlyCollection<string> GetDistinctDriveTypes(IEnumerable<IHub> hubs)
    {
        var driveTypes = new List<string>();
        // Nulls are removed and case is ignored, so drive types "Cloud" and "cloud" lead to a
        // single fetch.
        driveTypes.AddRange(hubs.Select(h => h.DriveType).WhereNotNull().Distinct(StringComparer.OrdinalIgnoreCase));
        return driveTypes.AsReadOnly();
    }

    private async Task<IReadOnlyDictionary<string, IEnumerable<RemoteFileSystemItem>>>
        GetRemoteFileSystemHubsAsync(IEnumerable<string> driveTypes, CancellationToken ct)
    {
        // All drive types are fetched at once; if any fetch throws, awaiting WhenAll rethrows and
        // CreateAsync fails.
        var results = await Task.WhenAll(driveTypes.Select(driveType =>
                FetchHubItemsForDriveTypeAsync(driveType, ct)))
            .ConfigureAwait(false);

        // Keyed ignoring case, matching the comparer used to make the drive types distinct.
        return results.ToDictionary(r => r.DriveType, r => r.Items, StringComparer.OrdinalIgnoreCase);
    }

    private async Task<DriveTypeHubItems> FetchHubItemsForDriveTypeAsync(string driveType, CancellationToken ct)
    {
        // A new ExecutionContext is created for each request, so concurrent fetches share none.
        var context = new ExecutionContext();

        var remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(driveType);

        var response = await remoteFileSystem.GetChildrenAsync(
            context,
            remoteFileSystem.RootFolderId,
            ct
        ).ConfigureAwait(false);

        return new DriveTypeHubItems(driveType, response.Items);
    }

    private async Task<IReadOnlyDictionary<string, IEnumerable<RemoteFileSystemItem>>> GetHubChildrenAsync(
        IReadOnlyList<HubRemoteFileSystemItem> hubs,
        CancellationToken ct)
    {
        // With no matched hubs, an empty case-insensitive map is returned so later lookups simply
        // miss.
        if (hubs.Count == 0)
        {
            return new Dictionary<string, IEnumerable<RemoteFileSystemItem>>(StringComparer.OrdinalIgnoreCase);
        }

        // Hub listings run concurrently, one per matched hub, after all root listings have
        // finished.
        var results = await Task.WhenAll(hubs.Select(hub =>
                FetchChildrenForHubAsync(hub, ct)))
            .ConfigureAwait(false);

        return results.ToDictionary(r => r.HubId, r => r.Children, StringComparer.OrdinalIgnoreCase);
    }

    private async Task<HubChildrenItems> FetchChildrenForHubAsync(
        HubRemoteFileSystemItem hub,
        CancellationToken ct)
    {
        var context = new ExecutionContext();

        var remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(hub.DriveType);

        var response = await remoteFileSystem.GetChildrenAsync(
            context,
            hub.HubItem.Id,
            ct
        ).ConfigureAwait(false);

        return new HubChildrenItems(hub.HubId, response.Items);
    }

    private IEnumerable<HubRemoteFileSystemItem> TryCreateHubRemoteFileSystemItem(
        IHub hub,
        IReadOnlyDictionary<string, IEnumerable<RemoteFileSystemItem>> hubItemsByDriveType)
    {
        if (hub.DriveType is null) return [];

        var item = FindMatchingHubItem(hub, hubItemsByDriveType);
        if (item is null) return [];

        return [new HubRemoteFileSystemItem(hub.Id, hub.DriveType, item)];
    }

    private IRemoteFileSystemItem? FindMatchingHubItem(
        IHub hub,
        IReadOnlyDictionary<string, IEnumerable<RemoteFileSystemItem>> hubItemsByDriveType)
    {
        // A drive type with no root listing in the map yields no match.
        if (hub.DriveType is null || !hubItemsByDriveType.TryGetValue(hub.DriveType, out var hubItems))
            return null;

        var remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(hub.DriveType);
        // The hub info is built once and reused for every candidate item in the drive's root.
        var hubInfo = _remoteFileSystemCommonFactory.CreateCommonWorkspaceHubInfo(hub.Id, hub.SourceId);

        // The first item the file system accepts wins; later candidates are ignored.
        return hubItems.FirstOrDefault(h => remoteFileSystem.IsHubMatch(hubInfo, h.Id));
    }

    private IEnumerable<ProjectRemoteFileSystemItem> TryCreateProjectRemoteFileSystemItem(
        IProject project,
        ICommonWorkspaceProjectsAndHubs projectsAndHubs,
        IReadOnlyDictionary<string, string> driveTypeByHubId,
        IReadOnlyDictionary<string, IEnumerable<RemoteFileSystemItem>> childrenByHubId)
    {
        // A project is skipped if it has no hub, if its hub matched no item (and so has no drive
        // type entry), or if its hub has no children listing.
        var hub = projectsAndHubs.GetHubForProjectId(project.Id);
        if (hub is null ||
            !driveTypeByHubId.TryGetValue(hub.Id, out var driveType) ||
            !childrenByHubId.TryGetValue(hub.Id, out var children))
        {
            return [];
        }

        var item = FindMatchingProjectItem(project, hub, driveType, children);

        return item is not null
            ? [new ProjectRemoteFileSystemItem(project.Id, item)]
            : [];
    }

    private IRemoteFileSystemItem? FindMatchingProjectItem(
        IProject project,
        IHub hub,
        string driveType,
        IEnumerable<RemoteFileSystemItem> children)
    {
        var remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(driveType);
        // The project info carries the hub id as well as the project ids, so matching can take the
        // owning hub into account.
        var projectInfo =
            _remoteFileSystemCommonFactory.CreateCommonWorkspaceProjectInfo(hub.Id, project.Id, project.SourceId);

        // Only the children of the project's own hub are searched, and the first accepted child is
        // used.
        return children.FirstOrDefault(p => remoteFileSystem.IsProjectMatch(projectInfo, p.Id));
    }
}
