#pragma warning disable SA1035

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Immutable;
  using System.Linq;
  using System.Threading;
  using System.Threading.Tasks;
  using Autodesk.Common.Logging;
  using Autodesk.Extensions;
  using Autodesk.HttpClient.L2FS.Requests;
  using Autodesk.HttpClient.L2FS.Responses;
  using Autodesk.HttpClient.L2FS.Responses.Entities;
  using Melvitia.Common.Utilities.ExtensionMethods;
  using Melvitia.FileSystem.Common.Contracts;
  using Melvitia.RemoteFileSystem.Common;
  using Melvitia.RemoteFileSystem.Common.PermanentIds;
  using Melvitia.RemoteFileSystem.Contracts;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;

  /// <summary>IPermanentIdsImplementation implementation using L2FS.</summary>
  internal sealed class PermanentIdsImplementation : IPermanentIdsImplementation
  {
    /// <summary>The cache of project info.</summary>
    private IProjectInfoCacheReader projectInfoCacheReader;

    /// <summary>L2FS client instance.</summary>
    private IL2FSClient l2fsClient;

    /// <summary>Logger instance.</summary>
    private Autodesk.Common.Logging.ILogger logger;

    /// <summary>Remote file system currency factory instance.</summary>
    private IRemoteFileSystemCurrencyFactory remoteFileSystemCurrencyFactory;

    /// <summary>Initializes a new instance of the <see cref="PermanentIdsImplementation"/> class.</summary>
    /// <param name="projectInfoCache">Project info cache.</param>
    /// <param name="l2fsClient">L2FS implementation.</param>
    /// <param name="logger">Logger instance.</param>
    /// <param name="factory">Remote file system currency factory instance.</param>
    public PermanentIdsImplementation(
      IProjectInfoCacheReader projectInfoCache,
      IL2FSClient l2fsClient,
      Autodesk.Common.Logging.ILogger logger,
      IRemoteFileSystemCurrencyFactory factory)
    {
      this.projectInfoCacheReader = projectInfoCache;
      this.l2fsClient = l2fsClient;
      this.logger = logger;
      this.remoteFileSystemCurrencyFactory = factory;
    }

    /// <inheritdoc/>
    public async Task<IReadOnlyDictionary<string, IFileSystemId>> GetItemIdsByPermanentIdsAsync(
      IEnumerable<string> permanentIds,
      IRequestIdBuilder requestIdBuilder,
      CancellationToken cancellationToken)
    {
      Check.IsNotNull(permanentIds, nameof(permanentIds));

      // Build common request details once for all operations
      requestIdBuilder.SetServiceName(this.l2fsClient.AnalyticsId);
      var requestId = requestIdBuilder.Build();

      // The format is decided once for the whole batch rather than per id, so every id goes
      // through the same parser.
      var isLegacyFormat = IsLegacyFormat(permanentIds);

      var permanentIdItemInfos = await this.ExtractPermanentIdItemInfosAsync(
        permanentIds,
        requestId,
        isLegacyFormat,
        cancellationToken).ConfigureAwait(false);

      var result = await this.RetrievePermanentIdToFileSystemIdsAsync(permanentIdItemInfos, requestId, cancellationToken)
        .ConfigureAwait(false);

      return result;
    }

    /// <inheritdoc/>
    public string GetPermanentIdForItem(FileSystemId itemId)
    {
      Check.IsNotNull(itemId, nameof(itemId));

      var itemMetaData = MetaData.Deserialize(itemId.MetaData);
      // The project info supplies the hub (account) and project for every permanent id shape.
      IProjectInfo projectInfo = this.projectInfoCacheReader.Get(itemId);

      L2FSPermanentIdWrapper permanentIdWrapper;

      // The metadata format decides which permanent id shape is written. Only files, folders and
      // projects are supported, and any other format throws instead of returning a partial id.
      switch (itemMetaData.Format)
      {
        case MetaDataFormat.File:
          permanentIdWrapper = CreatePermanentIdWrapperForFile(itemMetaData, itemId, projectInfo);
          break;

        case MetaDataFormat.Folder:
          permanentIdWrapper = CreatePermanentIdWrapperForFolder(itemId, projectInfo);
          break;

        case MetaDataFormat.Project:
          permanentIdWrapper = CreatePermanentIdWrapperForProject(projectInfo);
          break;

        default:
          throw new InvalidOperationException($"Unsupported item type for permanent ID generation: {itemMetaData.Format}");
      }

      return PermanentIdUtilities.GeneratePermanentIdFromWrapper(permanentIdWrapper);
    }

    /// <summary>Creates a concrete permanent ID wrapper for a file item.</summary>
    /// <param name="metaData">File metadata containing version information.</param>
    /// <param name="itemId">File system ID of the file.</param>
    /// <param name="projectInfo">Project information.</param>
    /// <returns>Permanent ID wrapper for the file.</returns>
    private static L2FSPermanentIdWrapper CreatePermanentIdWrapperForFile(
      IMetaData metaData,
      FileSystemId itemId,
      IProjectInfo projectInfo)
    {
      // Files also record the version id, which becomes CreatedVersionUrn in the permanent id.
      var fileData = L2FSMetaData.DeserializeFileData(metaData);

      var pid = new FilePermanentId
      {
        AccountId = projectInfo.HubId,
        ProjectId = projectInfo.ProjectId.Value,
        FileUrn = itemId.UniqueId.Value,
        CreatedVersionUrn = fileData.VersionId,
      };

      var wrapper = new L2FSPermanentIdWrapper
      {
        Type = "urn:pid:file:1",
        PId = pid,
      };

      return wrapper;
    }

    private static L2FSPermanentIdWrapper CreatePermanentIdWrapperForFolder(
      FileSystemId itemId,
      IProjectInfo projectInfo)
    {
      var pid = new FolderPermanentId
      {
        AccountId = projectInfo.HubId,
        ProjectId = projectInfo.ProjectId.Value,
        FolderUrn = itemId.UniqueId.Value,
      };

      var wrapper = new L2FSPermanentIdWrapper
      {
        Type = "urn:pid:folder:1",
        PId = pid,
      };

      return wrapper;
    }

    private static L2FSPermanentIdWrapper CreatePermanentIdWrapperForProject(
      IProjectInfo projectInfo)
    {
      var pid = new ProjectPermanentId
      {
        AccountId = projectInfo.HubId,
        ProjectId = projectInfo.ProjectId.Value,
        RootFolderUrn = projectInfo.ProjectRootFolder,
      };

      var wrapper = new L2FSPermanentIdWrapper
      {
        Type = "urn:pid:project:1",
        PId = pid,
      };

      return wrapper;
    }

    /// <summary>Parses the permanent ID to get the item ID.</summary>
    /// <param name="permanentId">Permanent ID.</param>
    /// <returns>The permanent ID item info, or null if the permanent ID cannot be handled.</returns>
    private PermanentIdItemInfo GetProjectIdAndItemIdByPermanentId(string permanentId)
    {
      // A parse failure returns null so that one bad id does not fail the whole batch.
      var parsedContent = PermanentIdUtilities.ParsePermanentId(permanentId, this.logger);
      if (parsedContent == null)
      {
        // Return empty result for parsing failures instead of throwing
        return null;
      }

      var (permIdType, permanentIdToken) = parsedContent.Value;

      // These type strings must match the ones written by the CreatePermanentIdWrapperFor*
      // methods, or generated ids could not be read back.
      PermanentIdItemInfo result = permIdType switch
      {
        "urn:pid:file:1" => this.GetFileIdByPermanentId(permanentIdToken, permanentId),
        "urn:pid:folder:1" => this.GetFolderIdByPermanentId(permanentIdToken, permanentId),
        "urn:pid:project:1" => this.GetProjectIdByPermanentId(permanentIdToken, permanentId),
        _ => this.LogUnsupportedPermanentIdType(permIdType),
      };

      return result;
    }

    /// <summary>Gets the project ID and item ID for a legacy permanent ID.</summary>
    /// <param name="permanentId">Legacy permanent ID.</param>
    /// <param name="requestId">The request id.</param>
    /// <param name="cancellationToken">A token to monitor for cancellation requests.</param>
    /// <returns>The permanent ID item info, or null if the permanent ID cannot be deserialized.</returns>
    private async Task<PermanentIdItemInfo> GetProjectIdAndItemIdByLegacyPermanentIdAsync(
      string permanentId,
      string requestId,
      CancellationToken cancellationToken)
    {
      // Malformed JSON makes DeserializeObject throw a JsonReaderException, which is not caught.
      // Only a literal JSON null reaches the null branch below.
      var groupedPermanentId = JsonConvert.DeserializeObject<LegacyGroupedPermanentId>(permanentId);
      if (groupedPermanentId == null)
      {
        this.logger.Log(
          LogType.Debug,
          new Dictionary<string, string>() { { "permanentId", permanentId } },
          "Failed to deserialize legacy group permanent ID");
        return null;
      }

      // Only LineageUrn is used. The project is found by asking the service which file system owns
      // that item, then matching the file system in the project cache.
      var itemId = groupedPermanentId.LineageUrn;
      var request = new GetFileSystemAndCollectionIdRequest(itemId, requestId);
      var response = await this.l2fsClient.GetFileSystemAndCollectionIdAsync(request, cancellationToken)
        .ConfigureAwait(false);

      // This assumes the owning project is already in the cache, since projectInfo is used without
      // a null check.
      var projectInfo = this.projectInfoCacheReader.GetByFileSystemId(response.FilesystemId);

      return new PermanentIdItemInfo(permanentId, projectInfo.ProjectId, itemId);
    }

    /// <summary>Extracts project ID and item IDs from permanent IDs.</summary>
    /// <param name="permanentIds">List of permanent IDs.</param>
    /// <param name="requestId">The request id.</param>
    /// <param name="isLegacyFormat">Whether the permanent IDs are in legacy format.</param>
    /// <param name="cancellationToken">A token to monitor for cancellation requests.</param>
    /// <returns>List of permanent ID item info objects.</returns>
    private async Task<IEnumerable<PermanentIdItemInfo>> ExtractPermanentIdItemInfosAsync(
      IEnumerable<string> permanentIds,
      string requestId,
      bool isLegacyFormat,
      CancellationToken cancellationToken)
    {
      // Null and empty ids are dropped before any work starts. Each remaining id runs as its own
      // task, and in legacy format that means one service call per id, all started at once.
      var extractTasks = permanentIds
        .Where(permanentId => !string.IsNullOrEmpty(permanentId))
        .Select(permanentId => this.ExtractPermanentIdItemInfoAsync(permanentId, requestId, isLegacyFormat, cancellationToken))
        .ToList();

      var extractedInfos = await Task.WhenAll(extractTasks).ConfigureAwait(false);

      var permanentIdItemInfos = new List<PermanentIdItemInfo>();
      // Ids that fail to parse, have an unsupported type or fail validation come back as null and
      // are left out, so they are simply missing from the final dictionary instead of raising an
      // error.
      permanentIdItemInfos.AddRange(extractedInfos.WhereNotNull());

      return permanentIdItemInfos;
    }

    /// <summary>Retrieves permanent ID to file system ID mappings asynchronously.</summary>
    /// <param name="permanentIdItemInfos">List of permanent ID item infos.</param>
    /// <param name="requestId">The request id.</param>
    /// <param name="cancellationToken">A token to monitor for cancellation requests.</param>
    /// <returns>Dictionary mapping permanent IDs to file system IDs.</returns>
    private async Task<IReadOnlyDictionary<string, IFileSystemId>> RetrievePermanentIdToFileSystemIdsAsync(
      IEnumerable<PermanentIdItemInfo> permanentIdItemInfos,
      string requestId,
      CancellationToken cancellationToken)
    {
      // Items are grouped by project so that each project makes at most one item lookup call, and
      // the project groups run in parallel.
      var projectGroupTasks = permanentIdItemInfos
        .GroupBy(x => x.ProjectId)
        .Select(group => this.RetrieveItemIdsByProjectGroupAsync(group.Key, group, requestId, cancellationToken))
        .ToList();

      var results = await Task.WhenAll(projectGroupTasks).ConfigureAwait(false);

      // Keys must be unique across all groups, and ToDictionary throws ArgumentException on a
      // duplicate. A permanent id given twice in the input would reach here twice.
      var combinedResult = results
        .SelectMany(i => i)
        .ToDictionary(kvp => kvp.Key, kvp => kvp.Value, StringComparer.Ordinal);

      return combinedResult;
    }

    /// <summary>Extracts permanent ID item info from a single permanent ID.</summary>
    /// <param name="permanentId">Permanent ID to process.</param>
    /// <param name="requestId">The request id.</param>
    /// <param name="isLegacyFormat">Whether the permanent ID is in legacy format.</param>
    /// <param name="cancellationToken">A token to monitor for cancellation requests.</param>
    /// <returns>Permanent ID item info or null.</returns>
    private async Task<PermanentIdItemInfo> ExtractPermanentIdItemInfoAsync(
      string permanentId,
      string requestId,
      bool isLegacyFormat,
      CancellationToken cancellationToken)
    {
      PermanentIdItemInfo permanentIdInfo;

      if (isLegacyFormat)
      {
        permanentIdInfo = await this.GetProjectIdAndItemIdByLegacyPermanentIdAsync(permanentId, requestId, cancellationToken)
          .ConfigureAwait(false);
      }
      else
      {
        permanentIdInfo = this.GetProjectIdAndItemIdByPermanentId(permanentId);
      }

      return permanentIdInfo;
    }

    private PermanentIdItemInfo CreatePermanentIdItemInfo<T>(
      JToken permanentIdToken,
      string permanentId,
      Func<JToken, Autodesk.Common.Logging.ILogger, T> deserialize,
      Func<T, string> getItemId)
      where T : BasePermanentId
    {
      // The deserialize delegate validates as well as deserializes, and returns null on invalid
      // content so the caller can skip that id.
      var permanentId1 = deserialize(permanentIdToken, this.logger);
      if (permanentId1 == null)
      {
        return null;
      }

      return new PermanentIdItemInfo(
        permanentId,
        new ProjectId(permanentId1.ProjectId),
        getItemId(permanentId1));
    }

    private PermanentIdItemInfo GetFileIdByPermanentId(
      JToken permanentIdToken,
      string permanentId) =>
      this.CreatePermanentIdItemInfo(
        permanentIdToken,
        permanentId,
        PermanentIdUtilities.DeserializeAndValidateFilePermanentId,
        x => x.FileUrn);

    private PermanentIdItemInfo GetFolderIdByPermanentId(
      JToken permanentIdToken,
      string permanentId) =>
      this.CreatePermanentIdItemInfo(
        permanentIdToken,
        permanentId,
        PermanentIdUtilities.DeserializeAndValidateFolderPermanentId,
        x => x.FolderUrn);

    private PermanentIdItemInfo GetProjectIdByPermanentId(
      JToken permanentIdToken,
      string permanentId) =>
      this.CreatePermanentIdItemInfo(
        permanentIdToken,
        permanentId,
        PermanentIdUtilities.DeserializeAndValidateProjectPermanentId,
        x => x.RootFolderUrn);

    /// <summary>Retrieves item IDs for a project group asynchronously.</summary>
    /// <param name="projectId">Project ID.</param>
    /// <param name="permanentIdItemInfos">Permanent ID item infos for this project.</param>
    /// <param name="requestId">The request id.</param>
    /// <param name="cancellationToken">A token to monitor for cancellation requests.</param>
    /// <returns>Dictionary mapping permanent IDs to file system IDs for this project.</returns>
    private async Task<IReadOnlyDictionary<string, IFileSystemId>> RetrieveItemIdsByProjectGroupAsync(
      ProjectId projectId,
      IEnumerable<PermanentIdItemInfo> permanentIdItemInfos,
      string requestId,
      CancellationToken cancellationToken)
    {
      var projectInfo = this.projectInfoCacheReader.GetByProjectId(projectId);

      // Within one project, item ids are grouped so that two permanent ids resolving to the same
      // item, such as a project id and a folder id for the root folder, map to one entry.
      var itemIdToPermanentIdMap = permanentIdItemInfos
        .GroupBy(i => i.ItemId, StringComparer.Ordinal)
        .ToImmutableDictionary(g => g.Key, g => g.First(), StringComparer.Ordinal);

      // Split into project root folder and other items
      var items = permanentIdItemInfos.Select(i => i.ItemId).Distinct(StringComparer.Ordinal).ToLookup(i => i == projectInfo.ProjectRootFolder);
      var projectRootFolderItemIds = items[true];
      var otherItemIds = items[false];

      // Create project root folder permanent ID mapping immediately
      var projectRootFolderPermanentIdToFileSystemId = permanentIdItemInfos
        .Where(i => i.ItemId == projectInfo.ProjectRootFolder)
        .Select(i => i.PermanentId)
        .Distinct(StringComparer.Ordinal)
        .ToImmutableDictionary(
          p => p,
          _ => GetFileSystemIdForProjectRootFolder(projectInfo),
          StringComparer.Ordinal);

      var fileAndFolderFileSystemIds = await this.RetrieveFileAndFolderFileSystemIds(
        otherItemIds,
        itemIdToPermanentIdMap,
        projectInfo,
        requestId,
        cancellationToken).ConfigureAwait(false);

      // AddRange throws if a key already exists, but the root folder keys and the other item keys
      // come from disjoint item id sets, so their permanent ids differ.
      var result = projectRootFolderPermanentIdToFileSystemId.AddRange(fileAndFolderFileSystemIds);

      return result;
    }

    private async Task<IReadOnlyDictionary<string, IFileSystemId>> RetrieveFileAndFolderFileSystemIds(
      IEnumerable<string> itemIds,
      IReadOnlyDictionary<string, PermanentIdItemInfo> itemIdToPermanentIdMap,
      IProjectInfo projectInfo,
      string requestId,
      CancellationToken cancellationToken)
    {
      // This skips the service call when the group holds only the project root folder.
      if (!itemIds.Any())
      {
        return ImmutableDictionary<string, IFileSystemId>.Empty;
      }

      var request = new RetrieveItemsByIdRequest(projectInfo.ToContext(), itemIds, requestId);

      var response = await this.l2fsClient.RetrieveItemsByIdAsync(request, cancellationToken).ConfigureAwait(false);

      // Items the service does not return are left out of the result. Each returned item's Id must
      // be one of the requested item ids, or the map lookup throws KeyNotFoundException.
      return response.Items.ToImmutableDictionary(
        i => itemIdToPermanentIdMap[i.Id].PermanentId,
        i => this.GetFileSystemIdForSyncItem(i, projectInfo.ProjectId),
        StringComparer.Ordinal);
    }

    private IFileSystemId GetFileSystemIdForSyncItem(SyncItem syncItem, ProjectId projectId) =>
      this.CreateRemoteItemForSyncItem(syncItem, projectId).Id;

    private IRemoteFileSystemItem CreateRemoteItemForSyncItem(SyncItem syncItem, ProjectId projectId) => syncItem switch
    {
      FileSyncItem fileSyncItem => this.remoteFileSystemCurrencyFactory.CreateRemoteFile(
        fileSyncItem,
        L2FSMetaData.CreateFolderId(projectId, fileSyncItem.ParentFolderId),
        projectId),
      FolderSyncItem folderSyncItem => this.remoteFileSystemCurrencyFactory.CreateRemoteFolder(folderSyncItem, projectId),
      _ => throw new InvalidOperationException("Unsupported sync item type: " + syncItem.GetType().Name),
    };

    private static IFileSystemId GetFileSystemIdForProjectRootFolder(IProjectInfo projectInfo) =>
      L2FSMetaData.CreateProjectId(
        projectInfo.HubId,
        projectInfo.ProjectId,
        projectInfo.ProjectWebUrl,
        projectInfo.ProjectRootFolder,
        projectInfo.CollectionId,
        projectInfo.FileSystemId);

    private static bool IsLegacyFormat(IEnumerable<string> permanentIds)
    {
      // The first non-empty id decides the format for the whole batch, so a mix of legacy and
      // current ids is parsed all one way. If every id is null or empty, there is nothing to parse
      // and the format does not matter.
      var permanentId = permanentIds.FirstOrDefault(id => !string.IsNullOrEmpty(id));
      if (permanentId == null)
      {
        return false;
      }

      try
      {
        // Current permanent ids are base64 text, while legacy ids are JSON objects. Any string
        // that fails base64 decoding is treated as legacy, and only the format check matters, so
        // the decoded bytes are thrown away.
        _ = Convert.FromBase64String(permanentId);
      }
      catch (FormatException)
      {
        return true;
      }

      return false;
    }

    /// <summary>Logs unsupported permanent ID type and returns null.</summary>
    /// <param name="permIdType">The unsupported permanent ID type.</param>
    /// <returns>Null.</returns>
    private PermanentIdItemInfo LogUnsupportedPermanentIdType(string permIdType)
    {
      this.logger.Log(
        LogType.Debug,
        new Dictionary<string, string>() { { "permanent ID type", permIdType } },
        "Unsupported permanent ID type");
      return null;
    }

    /// <summary>Represents the structure of a legacy grouped permanent ID.</summary>
    private sealed record LegacyGroupedPermanentId(
      string ProviderId,
      string VersionUrn,
      string LineageUrn);
  }
}
#pragma warning restore SA1035
