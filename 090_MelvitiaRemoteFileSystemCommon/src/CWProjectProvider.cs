using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.HttpClient.CommonWorkspace;
using Autodesk.HttpClient.CommonWorkspace.Requests;
using Autodesk.HttpClient.CommonWorkspace.Responses.Entities;
using Autodesk.HttpClient.Common.HttpClientHandlers;
using Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;
using Melvitia.Common.Contracts.FileSystem.Common;
using Contracts = Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.Common;

/// <remarks>
/// Register as singleton.
/// </remarks>
/// <summary>
/// Data team project provider.
/// </summary>
internal sealed class CWProjectProvider : ICWProjectProvider
{
    private ICommonWorkspaceClient cwClient;
    private ILogger logger;
    private IRequestIdFallbackProvider requestIdProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="CWProjectProvider" /> class.
    /// </summary>
    /// <param name="cwClient">Generated client for bim360 project.</param>
    /// <param name="logger">The logger.</param>
    /// <param name="requestIdProvider">Provider for generating fallback RequestIds for legacy scenarios.</param>
    public CWProjectProvider(ICommonWorkspaceClient cwClient, ILogger logger, IRequestIdFallbackProvider requestIdProvider)
    {
        this.cwClient = cwClient;
        this.logger = logger;
        this.requestIdProvider = requestIdProvider;
    }

    /// <inheritdoc/>
    public async Task<IReadOnlyList<CWHubInfo>> GetHubsAsync(CancellationToken ct)
    {
        this.logger.Log(LogType.Debug, "GetHubsAsync entry");

        using var _ = this.logger.CreatePerformanceLog(LogType.Debug, null, null, "CWProjectProvider.GetHubsAsync");

        // Each call builds a new fallback request id, so hub and project fetches are logged under
        // different ids.
        var req = new GetHubsRequest(null, requestId: this.requestIdProvider.BuildFallbackRequestId(), null);
        var response = await this.cwClient.GetHubsAsync(req, ct).ConfigureAwait(false);
        // A missing hub URL becomes null rather than an empty string.
        var result = response.Hubs.Select(h => new CWHubInfo(h.Id, h.HubName, h.HubUrl?.ToString(), h.SourceId)).ToArray();

        this.logger.Log(LogType.Debug, "GetHubsAsync returned {HubCount} hubs", result.Length);
        return result;
    }

    /// <inheritdoc/>
    public async Task<IReadOnlyList<CWProjectInfo>> GetProjectsAsync(CancellationToken ct)
    {
        this.logger.Log(LogType.Debug, "GetProjectsAsync entry");

        using var _ = this.logger.CreatePerformanceLog(LogType.Debug, null, null, "CWProjectProvider.GetProjectsAsync");

        var req = new GetProjectsRequest(null, null, requestId: this.requestIdProvider.BuildFallbackRequestId(), null);
        var response = await this.cwClient.GetProjectsAsync(req, ct).ConfigureAwait(false);

        var projects = response.Projects.ToArray();

        // Archived projects are counted for the log but not filtered; they are mapped with their
        // Archived flag set.
        var archivedCount = projects.Count(p => p.Archived);
        this.logger.Log(LogType.Debug, "GetProjectsAsync: totalProjects={Total}, archived={Archived}", projects.Length, archivedCount);

        // The response is not paged here, so a count of 100 or more is only logged as possibly
        // truncated; the projects are still returned as is.
        if (projects.Length >= 100)
        {
            this.logger.Log(LogType.Warning, "GetProjectsAsync returned {Count} projects which may indicate a truncated page. Verify whether the API paginates and implement cursor support if needed.", projects.Length);
        }

        return projects.Select(this.MapProject).ToArray();
    }

    private CWProjectInfo MapProject(ProjectAttributes p)
    {
        var (collectionId, fileSystemId) = this.TryParseL2FSReference(p);
        var driveType = MapSourceToDriveType(p.Source);

        return new CWProjectInfo(
            p.HubUrn,
            p.HubName, 
            p.Id,
            p.ProjectName,
            p.Url?.ToString(),
            driveType,
            p.SourceId,
            collectionId,
            fileSystemId,
            p.SourceRegion ?? string.Empty,
            p.Archived);
    }

    /// <summary>
    /// Maps the Common Workspace API source enum value to the Model Builder drive type string.
    /// CW API returns "fusion" or "bim" (lowercase) but downstream code requires 
    /// fully qualified enum names for serialization and provider matching.
    /// </summary>
    private static string MapSourceToDriveType(string source)
    {
        // Matching is case-sensitive, so "Fusion" or "BIM" fall through unchanged; a null source
        // becomes an empty string.
        return source switch
        {
            "fusion" => "Autodesk.DataSourceType.Fusion",
            "bim" => "Autodesk.DataSourceType.BIMDocs",
            _ => source ?? string.Empty
        };
    }

    /// <summary>
    /// Safely extracts the CollectionId and FileSystemId from the L2FS URL reference.
    /// Logs full diagnostic info about the parsed result at Debug level.
    /// Returns nulls if the reference URL is missing or malformed.
    /// </summary>
    private (string? CollectionId, string? FileSystemId) TryParseL2FSReference(ProjectAttributes p)
    {
        try
        {
            var result = ParseL2FSUrl(p.GetL2FSUrlReference());
            this.logger.Log(LogType.Debug,
                "TryParseL2FSReference project {ProjectId}: collectionId={CollectionId}, fileSystemId={FileSystemId}",
                p.Id,
                result.CollectionId ?? "(null)",
                result.FileSystemId ?? "(null)");
            return result;
        }
        catch (OperationCanceledException)
        {
            // Cancellation is rethrown before the missing-reference handler so a cancelled
            // enumeration is not turned into a project with null ids.
            throw;
        }
        catch (MissingL2FSReferenceException)
        {
            this.logger.Log(LogType.Debug,
                "No L2FS URL reference found for project {ProjectId} (source: {Source}). CollectionId and FileSystemId will be null.",
                p.Id,
                p.Source);
            return (null, null);
        }
    }

    /// <summary>
    /// Parses the L2FS URL to extract the CollectionId and FileSystemId from the URL segments.
    /// </summary> 
    internal static (string? CollectionId, string? FileSystemId) ParseL2FSUrl(string url)
    {
        // Empty segments are dropped, so doubled or trailing slashes do not shift the key/value
        // pairing; "a//collections/c1/filesystems/f1/" gives ("c1", "f1").
        var segments = url.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        string? collectionId = null;
        string? fileSystemId = null;

        // Stops one short of the end so segments[i + 1] is always in range; a key in the last
        // segment yields null for that id, and a repeated key keeps its last value.
        for (var i = 0; i < segments.Length - 1; i++)
        {
            var key = segments[i];
            if (key.Equals("collections", StringComparison.OrdinalIgnoreCase))
            {
                collectionId = segments[i + 1];
            }
            else if (key.Equals("filesystems", StringComparison.OrdinalIgnoreCase))
            {
                fileSystemId = segments[i + 1];
            }
        }

        return (collectionId, fileSystemId);
    }
}
