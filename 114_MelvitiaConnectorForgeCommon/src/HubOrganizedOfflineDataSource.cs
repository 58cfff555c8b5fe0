/*
 * Classifies items by how many backslash-separated segments their relative path has: one segment
 * is a hub and two is a project. During offline processing, hub items get a hub icon. Related-data
 * path prefix overrides go to a hub-organized parser. Inventor project files are resolved per hub,
 * under a workspace subfolder named after the first path segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Melvitia.Connector.Forge.Common.Paths;
using Melvitia.Common.Utilities.General;
using DataSource = Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using JetBrains.Annotations;

namespace Melvitia.Connector.Forge.Common;

/// <summary>
/// An data source for viewing data from Forge in offline mode.  The data is organized under hubs.
/// </summary>
[PublicAPI]
public class HubOrganizedOfflineDataSource : ForgeOfflineDataSource
{
    /// <summary>
    /// Loaded once per instance and given to every hub item in ProcessItemForOfflineMode.
    /// </summary>
    private readonly IconFile _hubIcon;

    /// <summary>
    /// Creates a new data source for Forge offline data.
    /// </summary>
    /// <param name="connectorConfiguration">connectorConfiguration to use</param>
    public HubOrganizedOfflineDataSource(ForgeOfflineConnectorConfiguration connectorConfiguration) : base(connectorConfiguration)
    {
        _hubIcon = IconFile.FromFile(System.IO.Path.Combine(Autodesk.Common.IO.Directory.AssemblyDirectory, @"Resources\hub_blue.ico"));
    }

    protected override bool IsItemProject(DataSource.Item item)
    {
        string[] segments = item.RelativePath.Value.Split('\\');
        // Example: "HubA\Proj1" splits into two segments, so it is a project. "HubA\Proj1\Docs"
        // has three segments, so it is neither a project nor a hub.
        return segments.Count() == 2;
    }
    
    protected override bool IsItemHub(DataSource.Item item)
    {
        string[] segments = item.RelativePath.Value.Split('\\');
        // An empty root path also splits into one empty segment, so the root item also tests as a
        // hub here.
        return segments.Count() == 1;
    }

    /// <inheritdoc cref="ForgeOfflineDataSource.ProcessItemForOfflineMode"/>
    protected override void ProcessItemForOfflineMode(DataSource.Item item)
    {
        if (IsItemHub(item))
        {
            item.IconFile = _hubIcon;
        }
    }

    /// <inheritdoc cref="ForgeOfflineDataSource.GetOverridePathPrefixForRelatedData"/>
    protected override IDictionary<RelativePath, string> GetOverridePathPrefixForRelatedData(IEnumerable<RelativePath> paths)
    {
        var pathParser = new HubOrganizedRelatedDataPathPrefixOverrideParser();
        
        return pathParser.ComputePathPrefixOverride(paths);
    }

    /// <inheritdoc cref="ForgeOfflineDataSource.GetOrCreateInventorProjectFile"/>
    protected override FilePath GetOrCreateInventorProjectFile(RelativePath relativePathOfItem)
    {
        var effectiveProjectName = Configuration.Name;
        // For "HubA\Proj1\part.ipt" this gives the workspace location combined with "HubA".
        var workspaceRoot = GetOrganizedWorkspaceRootFromRelativePath(Configuration.WorkspaceLocation, relativePathOfItem);
        var hubName = GetHubNameFromRelativePath(relativePathOfItem);

        return InventorProjectFile.GetOrCreateHubOrganizedInventorProjectFile(null, effectiveProjectName, workspaceRoot, hubName);
    }

    private static string GetOrganizedWorkspaceRootFromRelativePath(string workspaceLocation, RelativePath relativePath)
    {
        if (!relativePath.Value.Split('\\').Any())
        {
            return string.Empty;
        }

        var hubName = GetHubNameFromRelativePath(relativePath);

        return System.IO.Path.Combine(workspaceLocation, hubName);
    }

    private static string GetHubNameFromRelativePath(RelativePath relativePath)
    {
        var relativePathSegments = relativePath.Value.Split('\\');
        if (!relativePathSegments.Any())
        {
            return string.Empty;
        }

        // The first segment is the hub name. For the root path "" it is empty, and Path.Combine
        // with an empty second part returns the workspace location unchanged.
        return relativePathSegments[0];
    }
}
