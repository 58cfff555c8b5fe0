/*
 * Converts hub and project interfaces into flat info records. For a project, the conversion also
 * reads the project's L2FS URL reference and splits it into a hub id and a file-system id, which
 * become fields of the record. ParseL2FSUrl does that split on its own and returns nulls for any
 * part it cannot find.
 */
using System;

namespace Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;

public static class CWInfoExtensions
{
    public static CWHubInfo ToCWHubInfo(this IHub hub)
    {
        return new CWHubInfo(
                            hub.Id,
                            hub.HubName,
                            hub.HubUrl?.ToString(),
                            hub.SourceId
                            );
    }

    public static CWProjectInfo ToCWProjectInfo(this IProject project)
    {
        // Both values stay null when the reference is null or empty, or has no matching segments,
        // and the record is still built.
        var (hubId, fileSystemId) = ParseL2FSUrl(project.GetL2FSUrlReference());

        return new CWProjectInfo(project.HubUrn,
                                 project.HubName,
                                 project.Id.Value,
                                 project.ProjectName,
                                 project.Url?.ToString(),
                                 project.DriveType ?? throw new ArgumentException("DriveType is required"),
                                 project.SourceId,
                                 hubId,
                                 fileSystemId,
                                 string.Empty,
                                 project.Archived
                                 );
    }

    /// <summary>
    /// Parses the L2FS URL to extract the hub ID (collection ID) and filesystem ID (project ID).
    /// URL format: .../collections/{hubId}/filesystems/{projectId}
    /// </summary>
    internal static (string? HubId, string? FileSystemId) ParseL2FSUrl(string? l2fsUrl)
    {
        // Null and "" both return (null, null) without splitting.
        if (string.IsNullOrEmpty(l2fsUrl))
        {
            return (null, null);
        }

        var parts = l2fsUrl.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

        var hubId = (string?)null;
        var fileSystemId = (string?)null;

        // Stopping one short of the end keeps parts[i + 1] in range, so a keyword in the last
        // segment has no value and is ignored. If a keyword repeats, the later occurrence wins.
        for (var i = 0; i < parts.Length - 1; i++)
        {
            if (parts[i].Equals("collections", StringComparison.OrdinalIgnoreCase))
            {
                hubId = parts[i + 1];
            }
            else if (parts[i].Equals("filesystems", StringComparison.OrdinalIgnoreCase))
            {
                fileSystemId = parts[i + 1];
            }
        }

        return (hubId, fileSystemId);
    }
}
