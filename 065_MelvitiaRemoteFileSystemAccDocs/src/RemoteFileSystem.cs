/*
 * Adapts a cloud document service to the IRemoteFileSystem contract, turning most members into
 * requests on a data-management client, a file-transfer client, a document-service client and a
 * derivative client. Item identity travels in FileSystemId.MetaData, which is deserialized to tell
 * hubs, projects, folders and files apart and to recover storage and version URNs. Most
 * document-service calls get project ids with a leading "b." trimmed off. Uploads follow a fixed
 * order: reserve storage, push bytes to the bucket and key parsed from the storage URN, then
 * create the item or version that points at that URN. Moves and renames go through the
 * document-service client, and the resulting file is then read back from the data-management
 * client. Subscription setup records project mappings that later change how project and hub
 * matching works, and sync loopers are started and stopped per sync folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Forge.Dm.Client;
using Autodesk.Forge.Dm.Client.Entities;
using Autodesk.Forge.Dm.Client.Entities.Generic;
using Autodesk.FileTransfer.Client.Contracts;
using Autodesk.HttpClient.ACCDocs.Requests;
using Autodesk.HttpClient.ACCDocs.Responses;
using Autodesk.JsonApi.Model;
using Autodesk.Storage.Client;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Derivative;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Currency;
using Melvitia.RemoteFileSystem.AccDocs.FileSync;
using Melvitia.RemoteFileSystem.AccDocs.FileSync.Models;
using Melvitia.RemoteFileSystem.AccDocs.Properties;
using Melvitia.RemoteFileSystem.AccDocs.Schemas.Constraints;
using Melvitia.RemoteFileSystem.AccDocs.Server;
using Melvitia.RemoteFileSystem.AccDocs.Utilities;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Common.PermanentIds;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Contracts.CommonWorkspaceProjectProvider;
using Melvitia.RemoteFileSystem.Contracts.Responses;
using Newtonsoft.Json.Linq;
using Forge_Dm_Client = Autodesk.Forge.Dm.Client;
using FolderNamingStandardLocal = Melvitia.Common.Contracts.FileSystem.Common.FolderNamingStandard;
using ExceptionUtils = Autodesk.Common.Exceptions.ExceptionUtils;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.RemoteFileSystem.AccDocs
{
	/// <summary>
	/// The implementation of the RemoteFileSystem (aka Data Source) for AccDocs.com.
	/// </summary>
	internal sealed class RemoteFileSystem : IRemoteFileSystem
	{
		/// <summary>
		/// Span names for the two performance logs in CreateFileAsync, one around the bucket upload
		/// and one around item creation, so the two steps are timed separately.
		/// </summary>
		private const string TelemetrySpanOssUploadUrl = "GET /oss/v2/buckets/{bucket}/objects/{object}/signeds3upload";
		private const string TelemetrySpanProjectsItemsUrl = "POST data/v1/projects/{project_id}/items";

		private readonly IAuthenticator _authenticator;
		private readonly ISyncClientFactory _syncClientFactory;
		private readonly IForgeDmClientExtended _forgeDm;
		private readonly IFileTransferClient _fileTransferClient;
		private readonly IDerivativeConnection _derivative;
		private readonly IScopesHelper _scopesHelper;
		private readonly ILogger _logger;
		private readonly IAccDocsClient _accDocsClient;
		/// <summary>
		/// Holds the running sync loopers keyed by the sync folder id given at start, so stopping
		/// needs that same id.
		/// </summary>
		private readonly ISyncLooperManager _syncLooperManager;
		private readonly IProjectRootFolderProvider _projectRootFolderProvider;
		/// <summary>
		/// When its IsEnabled is set, IsProjectMatch and IsProjectInHub read unified metadata
		/// instead of project metadata; ResolveSubscriptionMetaDataAsync adds entries to it.
		/// </summary>
		private readonly IAccDocsProjectIdMappingStorage _accDocsProjectIdMapping;

		public RemoteFileSystem(
			IForgeDmClientExtended forgeDm,
			IStorageClient storageClient,
			IAuthenticator authenticator,
			ISyncClientFactory syncClientFactory,
			IFileTransferClient fileTransferClient,
			IDerivativeConnection derivative,
			IScopesHelper scopesHelper,
			ILogger logger,
			IAccDocsClient accDocsClient,
			ISyncLooperManager syncLooperManager,
			IProjectRootFolderProvider projectRootFolderProvider,
			IAccDocsProjectIdMappingStorage accDocsProjectIdMapping)
		{
			// All twelve dependencies are checked here, so a missing registration fails at
			// construction rather than on first use.
			Check.IsNotNull(forgeDm, nameof(forgeDm));
			Check.IsNotNull(storageClient, nameof(storageClient));
			Check.IsNotNull(authenticator, nameof(authenticator));
			Check.IsNotNull(syncClientFactory, nameof(syncClientFactory));
			Check.IsNotNull(fileTransferClient, nameof(fileTransferClient));
			Check.IsNotNull(derivative, nameof(derivative));
			Check.IsNotNull(scopesHelper, nameof(scopesHelper));
			Check.IsNotNull(accDocsClient, nameof(accDocsClient));
			Check.IsNotNull(logger, nameof(logger));
			Check.IsNotNull(syncLooperManager, nameof(syncLooperManager));
			Check.IsNotNull(projectRootFolderProvider, nameof(projectRootFolderProvider));
			Check.IsNotNull(accDocsProjectIdMapping, nameof(accDocsProjectIdMapping));

			// These identity values are fixed for this data source; RootFolderId pairs the type
			// string with root metadata.
			RemoteFileSystemType = "Autodesk.DataSourceType.BIMDocs";
			RootFolderId = new FileSystemId(new SyncObjectId(RemoteFileSystemType),
				MetaData.CreateRootMetaData());
			DisplayName = "Autodesk Forma";
			ShortDisplayName = "Forma";
			FolderName = new FileSystemName("ACCDocs");
			DataSourceId = new Guid("031F89D1-4EE3-4ED1-AF4D-E6B61343753F");
		    ImmutableUniqueId = "Autodesk Docs";
			// The icon is resolved beside the executing assembly, so the .ico file must be
			// deployed in that same directory.
			var dir = new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.FullName;
			IconPath = new FilePath(Path.Combine(dir, "AutodeskFormaIcon.ico"));

			_forgeDm = forgeDm;
			_authenticator = authenticator;
			_syncClientFactory = syncClientFactory;
			_fileTransferClient = fileTransferClient;
			_derivative = derivative;
			_scopesHelper = scopesHelper;
			_logger = logger;
			_accDocsClient = accDocsClient;
			_syncLooperManager = syncLooperManager;
			_projectRootFolderProvider = projectRootFolderProvider;
			_accDocsProjectIdMapping = accDocsProjectIdMapping;
		}

		/// <summary>
		/// Capability flags are constants; callers read them to decide which optional features,
		/// such as on-demand viewable processing, this source offers.
		/// </summary>
		public bool IsEnabled => true;
		public string RemoteFileSystemType { get; }
		public FileSystemId RootFolderId { get; }
		public string DisplayName { get; }
		public string ShortDisplayName { get; }
		public FileSystemName FolderName { get; }
		public Guid DataSourceId { get; }
		public string ImmutableUniqueId { get; }
		public FilePath IconPath { get; }
		public bool IsHubSupportViewOnline => false;
		public bool SupportsISONamingStandard => true;
		public bool SupportsOnDemandFileViewableProcessing => true;

		public bool CanUploadToSubscriptionRoot => false;

		public async Task<GetChildrenResponse> GetChildrenAsync(ExecutionContext executionContext,
			IFileSystemId parentFolderId, CancellationToken ct)
		{
			// The parent's metadata format picks the listing: the root lists hubs and a hub lists
			// its projects; any other format throws.
			var metaData = MetaData.Deserialize(parentFolderId.MetaData);

			switch (metaData.Format)
			{
				case MetaDataFormat.Root:
					return await GetRootChildrenAsync(executionContext, ct).ConfigureAwait(false);

				case MetaDataFormat.Hub:
					return await GetHubChildrenAsync(executionContext, parentFolderId, ct).ConfigureAwait(false);

				default:
					throw new InvalidOperationException("Invalid meta data format");
			}
		}

		private async Task<GetChildrenResponse> GetRootChildrenAsync(ExecutionContext executionContext,
			CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			var childItems = await _forgeDm.GetHubsAsync(requestContext, RootFolderId, ct).ConfigureAwait(false);

			// Hub listings pass false here, while project listings in GetHubChildrenAsync pass
			// true.
			return new GetChildrenResponse(childItems, false);
		}

		private async Task<GetChildrenResponse> GetHubChildrenAsync(ExecutionContext executionContext,
			IFileSystemId hubId, CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			// Unlike the hub listing, the project listing also hands the logger to the client.
			var childItems = await _forgeDm.GetHubProjectsAsync(requestContext, hubId, _logger, ct).ConfigureAwait(false);

			return new GetChildrenResponse(childItems, true);
		}

		public async Task<SingleFileResponse> GetFileAsync(ExecutionContext executionContext, FileSystemId fileId,
			CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			var file = await _forgeDm.GetFileAsync(requestContext, fileId, ct).ConfigureAwait(false);
			// Hidden files come back as null, as hidden folders do in GetFolderAsync, so callers
			// see them as absent.
			return file.Hidden ? null : new SingleFileResponse(file);
		}

		public async Task<ISingleFolderResponse> GetFolderAsync(ExecutionContext executionContext, FileSystemId folderId,
			CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			var folder = await _forgeDm.GetFolderAsync(requestContext, folderId, ct).ConfigureAwait(false);
			return folder.Hidden ? null : new SingleFolderResponse(folder);
		}

		public async Task DownloadAsync(ExecutionContext executionContext, FileSystemId fileId, Stream output,
			CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			// The file metadata holds the storage URN; GetOssObject splits it into the bucket and
			// key the transfer client needs.
			var fileMetaData = fileId.ToFileMetaData();

			var downloadUrn = fileMetaData.StorageUrn;
			var downloadOssObject = StorageClientHelpers.GetOssObject(new Uri(downloadUrn));

			// Transfer scopes are resolved for the project that owns the file before any bytes
			// move.
			var projectScopesAsync = await _scopesHelper.GetProjectScopesAsync(executionContext, fileId, ct).ConfigureAwait(false);
	 		await _fileTransferClient.DownloadFileAsync(downloadOssObject.Bucket, downloadOssObject.Key, projectScopesAsync,
				output, 
				requestContext.RequestId, ct)
				.ConfigureAwait(false);
		}

		public async Task<SingleFileResponse> UpdateFileAsync(ExecutionContext executionContext, FileSystemId fileId,
			IEnumerable<IFileSystemReference> referencedFileIds,
			IEnumerable<IFileSystemReference> circularReferenceParentFileIds, FilePath tempFilePath, CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			// First of three ordered steps: reserve a storage object for the new version. The
			// upload targets its URN, and CreateVersionAsync must come after the upload because
			// the version points at that same URN.
			var storageResponse = await _forgeDm.CreateFileVersionStorageAsync(requestContext, fileId, ct).ConfigureAwait(false);

			var uploadUrn = storageResponse.Id;
			var ossData = StorageClientHelpers.GetOssObject(new Uri(uploadUrn));
			var projectScopesAsync = await _scopesHelper.GetProjectScopesAsync(executionContext, fileId, ct).ConfigureAwait(false);
			await _fileTransferClient.UploadFileAsync(ossData.Bucket, ossData.Key, projectScopesAsync, tempFilePath,
					requestContext.RequestId, ct)
				.ConfigureAwait(false);

			// The same uploadUrn and both reference lists are passed on; the response becomes the
			// returned file.
			var responseFile = await _forgeDm.CreateVersionAsync(requestContext, fileId, uploadUrn, referencedFileIds,
					circularReferenceParentFileIds,
					ct).ConfigureAwait(false);

			return new SingleFileResponse(responseFile);
		}

		public async Task<SingleFileResponse> CreateFileAsync(ExecutionContext executionContext,
			IFileSystemId parentFolderId, FileSystemName name, IEnumerable<IFileSystemReference> referencedFileIds,
			IEnumerable<IFileSystemReference> circularReferenceParentFileIds, FilePath tempFilePath, CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			// Storage is reserved under the parent folder and name before any item exists; its Id
			// is the URN that both the upload and CreateItemAsync use.
			var storageResponse =
				await _forgeDm.CreateInitialVersionStorageAsync(requestContext, parentFolderId, name, ct).ConfigureAwait(false);

			var uploadUrn = storageResponse.Id;
			var ossData = StorageClientHelpers.GetOssObject(new Uri(uploadUrn));

			// Scopes are resolved from the parent folder because the new file has no id yet.
			var projectScopesAsync = await _scopesHelper.GetProjectScopesAsync(executionContext, parentFolderId, ct).ConfigureAwait(false);
				// Each performance log is tagged with this source's type, so its timings can be
				// told apart from other sources.
				var logAttributes = new[]
				{
					new KeyValuePair<string, string>("rfs", RemoteFileSystemType)
				};

				// The using block bounds the timed span to the upload call alone.
				using(_logger.CreatePerformanceLog(
					LogType.Debug, Tags.Telemetry, logAttributes, TelemetrySpanOssUploadUrl))
				{
					await _fileTransferClient.UploadFileAsync(
						ossData.Bucket, ossData.Key, 
						projectScopesAsync, 
						tempFilePath,
						requestContext.RequestId, ct).ConfigureAwait(false);
				}

				IRemoteFile responseFile;
				using (_logger.CreatePerformanceLog(LogType.Debug, Tags.Telemetry, logAttributes,
					TelemetrySpanProjectsItemsUrl))
				{
					// Item creation must follow the upload; it registers the uploaded storage
					// object under the parent folder with the given name and references.
					responseFile = await _forgeDm.CreateItemAsync(requestContext, parentFolderId, name,
							storageResponse.Id, referencedFileIds, circularReferenceParentFileIds,
							ct)
						.ConfigureAwait(false);
				}

			return new SingleFileResponse(responseFile);
		}

		public async Task<ISingleFolderResponse> CreateFolderAsync(ExecutionContext executionContext,
			IFileSystemId parentFolderId, FileSystemName name, CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			var responseFolder = await _forgeDm.CreateFolderAsync(requestContext, parentFolderId, name, ct)
				.ConfigureAwait(false);
			return new SingleFolderResponse(responseFolder);
		}

		public async Task<SingleFileResponse> MoveFileToAsync(ExecutionContext executionContext, FileSystemId fileId,
			FileSystemName newName, IFileSystemId targetFolderId, IEnumerable<FileCustomAttribute> attributes,
			CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			// Metadata is read before branching because both move paths need its project id, and
			// the follow-up fetch reuses its hub and project ids.
			var fileMetaData = fileId.ToFileMetaData();

			// Names ending in ".meta" are taken as lineage files and
			// always use the path without attributes, even when attributes are supplied.
			const string acceptableLineage = ".meta";
			var isLineage = newName.Value.EndsWith(acceptableLineage, StringComparison.OrdinalIgnoreCase);

			// Example: renaming to report.pdf with two attributes takes the attribute path, while
			// renaming to model.meta with the same attributes drops them.
			if (!isLineage && attributes.Count() > 0)
			{
				return await MoveFileWithAttributesAsync(requestContext, fileId, fileMetaData, newName, targetFolderId, attributes, ct).ConfigureAwait(false);
			}

			return await MoveAndRenameFileWithoutAttributesAsync(requestContext, fileId, fileMetaData, newName, targetFolderId, ct).ConfigureAwait(false);
		}

		private async Task<SingleFileResponse> MoveFileWithAttributesAsync(RequestContext requestContext, FileSystemId fileId, IFileMetaData fileMetaData, FileSystemName newName, IFileSystemId targetFolderId, IEnumerable<FileCustomAttribute> attributes, CancellationToken ct)
		{
			// The project id must still be non-empty after "b." is removed; Check rejects null or
			// whitespace before any request is built.
			var trimmedProjectId = TrimForgeDmBDotPrefix(fileMetaData.ProjectId);
			Check.IsNotNullOrWhitespace(trimmedProjectId, nameof(fileMetaData.ProjectId));

			// Only each attribute's id and value are sent; the name carried by FileCustomAttribute
			// is not included.
			var accAttrs = attributes.Select(attr => new DocumentAttribute(attr.Id, attr.Value)).ToList();
			// The document is keyed by the file's unique id and carries the new name, so one
			// request both moves and renames.
			var document = new Document(fileId.UniqueId.Value, newName.Value, accAttrs);
			var moveRequest = new MoveDocumentRequest(trimmedProjectId, targetFolderId.UniqueId.Value, document);

			// The move response must hold exactly one result; GetSingleMoveResult throws
			// otherwise.
			var parsedResult = GetSingleMoveResult(await HandleMoveDocumentsAsync(moveRequest).ConfigureAwait(false));
			var remoteFile = await CreateRemoteFileForMovedResponseAsync(requestContext, parsedResult, fileMetaData, ct).ConfigureAwait(false);
			return new SingleFileResponse(remoteFile);
		}

		/// <summary>
		/// Renames in place by version URN rather than by item id, passing null in the fourth
		/// request position along with the attribute ids and values.
		/// </summary>
		private async Task<SingleFileResponse> RenameFileWithAttributesAsync(
			RequestContext requestContext,
			IFileMetaData fileMetaData,
			FileSystemName newName,
			IEnumerable<FileCustomAttribute> attributes,
			CancellationToken ct)
		{
			var trimmedProjectId = TrimForgeDmBDotPrefix(fileMetaData.ProjectId);
			Check.IsNotNullOrWhitespace(trimmedProjectId, nameof(fileMetaData.ProjectId));

			var accAttrs = attributes.Select(attr => new DocumentAttribute(attr.Id, attr.Value)).ToList();

			var renameRequest = new RenameDocumentWithAttributesRequest(
				trimmedProjectId,
				fileMetaData.VersionUrn,
				newName.Value,
				null,
				accAttrs);

			// A null response is caught by CreateRemoteFileForMovedResponseAsync, which throws
			// ExpectedException.
			var parsedResult = await HandleRenameDocumentWithAttributesAsync(renameRequest).ConfigureAwait(false);
			var remoteFile = await CreateRemoteFileForMovedResponseAsync(requestContext, parsedResult, fileMetaData, ct).ConfigureAwait(false);

			return new SingleFileResponse(remoteFile);
		}

		private async Task<SingleFileResponse> MoveAndRenameFileWithoutAttributesAsync(RequestContext requestContext, FileSystemId fileId, IFileMetaData fileMetaData, FileSystemName newName, IFileSystemId targetFolderId, CancellationToken ct)
		{
			// An empty attribute array is sent, so the move carries only the new name and the
			// target folder.
			var document = new Document(fileId.UniqueId.Value, newName.Value, Array.Empty<DocumentAttribute>());
			var moveRequest = new MoveDocumentRequest(
				TrimForgeDmBDotPrefix(fileMetaData.ProjectId),
				targetFolderId.UniqueId.Value,
				document);

			var parsedResult = GetSingleMoveResult(await HandleMoveDocumentsAsync(moveRequest).ConfigureAwait(false));
			var remoteFile = await CreateRemoteFileForMovedResponseAsync(requestContext, parsedResult, fileMetaData, ct).ConfigureAwait(false);
			return new SingleFileResponse(remoteFile);
		}

		/// <summary>
		/// An empty Results list gives null, which the coalescing throw turns into
		/// ExpectedException; two or more results make SingleOrDefault throw
		/// InvalidOperationException.
		/// </summary>
		private static DocumentResponse GetSingleMoveResult(MoveDocumentResponse parsedResult)
		{
			return parsedResult.Results.SingleOrDefault()
					?? throw new ExpectedException("Move operation did not return a result.");
		}

		public async Task<ISingleFolderResponse> MoveFolderToAsync(ExecutionContext executionContext,
			FileSystemId folderId, FileSystemName originalName, FileSystemName newName, IFileSystemId fromParentId,
			IFileSystemId targetParentId, CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			
			// The name comparison below uses the folder's name as fetched from the server.
			var originalFolder = await _forgeDm.GetFolderAsync(requestContext, folderId, ct).ConfigureAwait(false);
			var folderNameToCheck = originalFolder.Name;
			RemoteFolder movedRemoteFolder = null;
			var extNewName = Path.GetFileName(newName.Value);
			var extFName = Path.GetFileName(folderNameToCheck.Value);

			// The ordinal test on the last path segment makes a case-only change, such as Plans to
			// plans, trigger a rename however FileSystemName defines equality.
			if (!folderNameToCheck.Equals(newName) || 
				!string.Equals(extNewName, extFName, StringComparison.Ordinal))
			{
				movedRemoteFolder = await _forgeDm.PatchFolderAsync(requestContext, folderId, targetParentId, newName, ct).ConfigureAwait(false);
			}

			// The move runs after any rename; when both run, the folder returned by the move is
			// the one reported.
			if (!fromParentId.HasSameIdentityAs(targetParentId))
			{
				movedRemoteFolder = await _forgeDm.MoveFolderAsync(requestContext, folderId, targetParentId, ct).ConfigureAwait(false);
			}

			// With neither a name nor a parent change nothing was sent to the server, and that is
			// treated as a caller error.
			if (movedRemoteFolder == null)
			{
				throw new ExpectedException($"{nameof(MoveFolderToAsync)} was called with no changes requested");
			}

			return new SingleFolderResponse(movedRemoteFolder);
		}

		public Task DeleteFileAsync(ExecutionContext executionContext, FileSystemId fileId, CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			// The client task is returned without awaiting, so its exceptions surface when the
			// caller awaits it.
			return _forgeDm.DeleteFileAsync(requestContext, fileId, ct);
		}

		public Task DeleteFolderAsync(ExecutionContext executionContext, FileSystemId folderId, CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			return _forgeDm.DeleteFolderAsync(requestContext, folderId, ct);
		}

		public async Task<SingleFileResponse> LockFileAsync(ExecutionContext executionContext, FileSystemId fileId,
			CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			// Locking maps to reserving the item; the returned file comes from the reserve call.
			var file = await _forgeDm.ReserveItemAsync(requestContext, fileId, ct).ConfigureAwait(false);
			return new SingleFileResponse(file);
		}

		public async Task<SingleFileResponse> UnlockFileAsync(ExecutionContext executionContext, FileSystemId fileId,
			bool allowAdminOverride, CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			// The file is read first so that unlocking a file that is not locked returns its
			// current state with no server change; with allowAdminOverride true the unreserve call
			// is made whatever the status.
			var file = await _forgeDm.GetFileAsync(requestContext, fileId, ct);
			if (file.LockInformation.LockStatus != FileLockStatus.Locked && !allowAdminOverride)
			{
				return new SingleFileResponse(file);
			}

			var responseFile = await _forgeDm.UnReserveItemAsync(requestContext, fileId, ct).ConfigureAwait(false);
			return new SingleFileResponse(responseFile);
		}

		public async Task CreateRemoteFileSystemSubscriberAsync(IEnumerable<FileSystemId> syncFolderHierarchy,
			string syncToken,
			bool isResubscribe, IRemoteFileSystemSubscriber subscriber)
		{
			// The last id in the hierarchy is the folder being synced and becomes the manager's
			// key; an empty hierarchy makes Last() throw.
			var syncFolderId = syncFolderHierarchy.Last();
			var syncLooper = _syncClientFactory.CreateSyncLooper(syncFolderHierarchy, syncToken, isResubscribe, subscriber);
			await _syncLooperManager.StartSyncLooperAsync(syncLooper, syncFolderId).ConfigureAwait(false);
		}

		public Task CancelRemoteFileSystemSubscriberAsync(IFileSystemId syncFolderId)
		{
			// Needs the same folder id used at start, which is the last entry of the hierarchy
			// given to CreateRemoteFileSystemSubscriberAsync.
			return _syncLooperManager.StopSyncLooperAsync(syncFolderId);
		}

		public async Task<IReadOnlyDictionary<string, IFileSystemId>> GetItemIdsByPermanentIdsAsync(
			IEnumerable<string> permanentIds, CancellationToken ct)
		{
			var items = await GetItemsByPermanentIdsAsync(permanentIds, ct).ConfigureAwait(false);
			// Only permanent ids that resolved appear as keys; empty, malformed, unsupported or
			// unfound ids are absent.
			return items.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Id, StringComparer.Ordinal);
		}

		private async Task<IReadOnlyDictionary<string, IRemoteFileSystemItem>> GetItemsByPermanentIdsAsync(
			IEnumerable<string> permanentIds, CancellationToken ct)
		{
			// Keys are the caller's permanent id strings, compared ordinally; a duplicate id in
			// the input resolves twice and Add then throws.
			var results = new Dictionary<string, IRemoteFileSystemItem>(StringComparer.Ordinal);

			// Ids are resolved one by one with a request each, so a long list means that many
			// sequential calls.
			foreach (var permanentId in permanentIds)
			{
				if (string.IsNullOrEmpty(permanentId))
				{
					continue;
				}

				// Ids that do not parse yield no value and are skipped.
				var parsedId = PermanentIdUtilities.ParsePermanentId(permanentId, _logger);

				if (parsedId.HasValue)
				{
					var (type, pid) = parsedId.Value;

					switch (type)
					{
						// Inside this switch, continue jumps to the next permanent id, so the Add
						// is skipped when the lookup returned null.
						case "urn:pid:file:1":
							{
								var file = await GetFileByPermanentIdAsync(pid, ct).ConfigureAwait(false);
								if (file == null)
								{
									continue;
								}

								results.Add(permanentId, file);
								break;
							}
						case "urn:pid:folder:1":
							{
								var folder = await GetFolderByPermanentIdAsync(pid, ct).ConfigureAwait(false);
								if (folder == null)
								{
									continue;
								}

								results.Add(permanentId, folder);
								break;
							}
						default:
							// Unknown types are logged as errors and skipped without failing the
							// rest of the batch.
							_logger.Log(LogType.Error, "Unsupported permanent ID type: {type}", type);
							break;
					}
				}
			}

			return results;
		}

		private async Task<RemoteFile> GetFileByPermanentIdAsync(JToken permanentId, CancellationToken ct)
		{
			// Null means the token did not deserialize or validate as a file id, and the caller
			// skips it.
			var filePermanentId = PermanentIdUtilities.DeserializeAndValidateFilePermanentId(permanentId, _logger);

			if (filePermanentId == null)
			{
				return null;
			}

			if (!PermanentIdUtilities.ValidateBIMExtraIds(filePermanentId, _logger))
			{
				return null;
			}

			// Lookups by permanent id run with an empty execution context because no caller
			// context reaches this path.
			var requestContext = new RequestContext(_authenticator, ExecutionContext.Empty);
			// All three ids must be present; GetNonNullOrThrow throws with the field and method
			// names, which aborts the whole loop in GetItemsByPermanentIdsAsync.
			var hubId = ExceptionUtils.GetNonNullOrThrow(filePermanentId.BimAccountId, nameof(filePermanentId.BimAccountId), nameof(GetFileByPermanentIdAsync));
			var projectId = ExceptionUtils.GetNonNullOrThrow(filePermanentId.BimProjectId, nameof(filePermanentId.BimProjectId), nameof(GetFileByPermanentIdAsync));
			var fileItemId = ExceptionUtils.GetNonNullOrThrow(filePermanentId.FileUrn, nameof(filePermanentId.FileUrn), nameof(GetFileByPermanentIdAsync));

			return await _forgeDm.GetFileAsync(
				requestContext,
				hubId,
				projectId,
				fileItemId,
				ct)
				.ConfigureAwait(false);
		}

		private async Task<RemoteFolder> GetFolderByPermanentIdAsync(JToken permanentId, CancellationToken ct)
		{
			// Mirrors the file lookup but ends at the folder URN; null here also means the id is
			// skipped.
			var folderPermanentId = PermanentIdUtilities.DeserializeAndValidateFolderPermanentId(permanentId, _logger);

			if (folderPermanentId == null)
			{
				return null;
			}

			if (!PermanentIdUtilities.ValidateBIMExtraIds(folderPermanentId, _logger))
			{
				return null;
			}

			var requestContext = new RequestContext(_authenticator, ExecutionContext.Empty);
			var hubId = ExceptionUtils.GetNonNullOrThrow(folderPermanentId.BimAccountId, nameof(folderPermanentId.BimAccountId), nameof(GetFolderByPermanentIdAsync));
			var projectId = ExceptionUtils.GetNonNullOrThrow(folderPermanentId.BimProjectId, nameof(folderPermanentId.BimProjectId), nameof(GetFolderByPermanentIdAsync));
			var folderUrn = ExceptionUtils.GetNonNullOrThrow(folderPermanentId.FolderUrn, nameof(folderPermanentId.FolderUrn), nameof(GetFolderByPermanentIdAsync));

			return await _forgeDm.GetFolderAsync(
				requestContext,
				hubId,
				projectId,
				folderUrn,
				ct)
				.ConfigureAwait(false);
		}

		public string GetPermanentIdForItem(FileSystemId itemId)
		{
			// Hub and project ids are taken from the item with "b." removed, so "b.4f2a" becomes
			// "4f2a"; an empty result is rejected as out of range.
			var metaData = MetaData.Deserialize(itemId.MetaData);
			var projectId = TrimForgeDmBDotPrefix(itemId.ExtractProjectId());
			if (string.IsNullOrEmpty(projectId))
			{
				throw new ArgumentOutOfRangeException(nameof(itemId));
			}

			var hubId = TrimForgeDmBDotPrefix(itemId.ExtractHubId());
			if (string.IsNullOrEmpty(hubId))
			{
				throw new ArgumentOutOfRangeException(nameof(itemId));
			}

			PermanentIdWrapper wrapper;
			// Only folders and files get permanent ids; any other format throws.
			switch (metaData.Format)
			{
				case MetaDataFormat.Folder:
					wrapper = CreatePermanentIdWrapperForFolder(itemId, hubId, projectId);
					break;
				case MetaDataFormat.File:
					wrapper = CreatePermanentIdWrapperForFile(itemId, hubId, projectId);
					break;
				default:
					throw new InvalidOperationException("Tried to get a Permanent ID for an unknown item type");
			}

			return PermanentIdUtilities.GeneratePermanentIdFromWrapper(wrapper);
		}

		private static PermanentIdWrapper CreatePermanentIdWrapperForFile(FileSystemId itemId, string hubId,
			string projectId)
		{
			// The file wrapper also records the metadata's version URN as CreatedVersionUrn, which
			// has no counterpart in the folder wrapper.
			var fileMetadata = itemId.ToFileMetaData();

			var fileRef = new FilePermanentId
			{
				AccountId = hubId,
				CreatedVersionUrn = fileMetadata.VersionUrn,
				FileUrn = itemId.UniqueId.Value,
				ProjectId = projectId
			};

			var wrapper = new PermanentIdWrapper
			{
				Type = PermanentIdUtilities.PermanentIdTypeFile,
				PId = fileRef
			};

			return wrapper;
		}

		private static PermanentIdWrapper CreatePermanentIdWrapperForFolder(FileSystemId itemId, string hubId,
			string projectId)
		{
			// A folder id needs only the account, the project and the folder URN.
			var folderRef = new FolderPermanentId
			{
				AccountId = hubId,
				FolderUrn = itemId.UniqueId.Value,
				ProjectId = projectId
			};

			var wrapper = new PermanentIdWrapper
			{
				Type = PermanentIdUtilities.PermanentIdTypeFolder,
				PId = folderRef
			};

			return wrapper;
		}

		public async Task<byte[]> GetThumbnailAsync(FileSystemId fileSystemId, int size)
		{
			Check.IsNotNull(fileSystemId, nameof(fileSystemId));
			var fileMetaData = fileSystemId.ToFileMetaData();
			// The thumbnail is requested for the version URN in the id's metadata, with
			// CancellationToken.None, so the call cannot be cancelled.
			var tipVersionUrn = fileMetaData.VersionUrn;

			var thumbnailAsync = await _derivative.GetThumbnailAsync(tipVersionUrn, size, CancellationToken.None).ConfigureAwait(false);
			return thumbnailAsync;
		}

		public async Task<bool?> IsEntitledAsync(ExecutionContext executionContext, CancellationToken ct)
		{
			// Try pulling the root folder contents. If this succeeds, then the
			// user has valid credentials and has been added to BIM 360, which
			// is the definition of an entitled user for this data source.
			try
			{
				var children = await GetRootChildrenAsync(executionContext, ct).ConfigureAwait(false);
				// Any hub means entitled; an empty hub list returns false, which differs from the
				// null returned for expected errors.
				return children.Items.Any();
			}

			// If we get an expected error (like a 403 or otherwise) or an
			// OperationCanceledException,
			// return null. Any other error type will be raised to the caller.
			catch (Exception ex) when (ex is IExpectedException || ex is OperationCanceledException)
			{
				_logger.Log(LogType.Warning, ex, "Expected error or cancellation during IsEntitledAsync");
				return null;
			}
		}

		public IEnumerable<TranslationResult> TranslateItems(IEnumerable<TranslationItem> items)
		{
			// Dont sort the batch by any attribute, as the external service is handling the item based on available capacity.
			Check.IsNotNull(items, nameof(items));
			// Items are submitted one at a time in input order, and each result keeps the item id
			// and output path beside the derivative result.
			var results = new List<TranslationResult>();
			foreach (var item in items)
			{
				var fileMetaData = item.ItemID.ToFileMetaData();
				var translationItemResult = _derivative.GetTranslateItem(fileMetaData.VersionUrn,
					item.TranslationType, item.OutputPath, null, item.CustomParameters, CancellationToken.None);

                results.Add(new TranslationResult(item.ItemID, item.OutputPath, translationItemResult));
			}

			return [.. results];
		}

		public async Task<long> GetMaxFileSizeForUploadAsync()
		{
			// Delegates to the transfer client on every call; the limit is not cached here.
			return await _fileTransferClient.GetMaxFileSizeForUploadAsync();
		}
		
		async Task<string> IRemoteFileSystem.GetViewOnlineUrlForItemAsync(
			IFileSystemObjectExtendedInformation extendedInformation, IFileSystemObjectExtendedInformation parentFolderInformation,
			CancellationToken ct)
		{
			// For a file, the parent folder's information is used, so a file gets its folder's
			// link.
			var extendedFolderInformation = extendedInformation.IsFile
				? parentFolderInformation
				: extendedInformation;

			if (extendedFolderInformation == null)
			{
				return null;
			}

			// The WebView property already on the item is tried first; only when it is missing or
			// empty is the item fetched again through its permanent id.
			var url = GetPropertyValue(extendedFolderInformation.Properties, "WebView");
			if (string.IsNullOrEmpty(url))
			{
				var itemFromPermId = await TryGetItemByPermanentIdAsync(extendedFolderInformation, ct).ConfigureAwait(false);
				url = itemFromPermId != null
					? GetPropertyValue(itemFromPermId.Properties, "WebView")
					: null;
			}

			return url;
		}

		private async Task<IRemoteFileSystemItem> TryGetItemByPermanentIdAsync(
			IFileSystemObjectExtendedInformation extendedFolderInformation, CancellationToken ct)
		{
			try
			{
				// GetPermanentIdForItem throws for items without project or hub ids and for
				// formats other than folder or file; only ExpectedException is caught below.
				var permanentId = GetPermanentIdForItem(extendedFolderInformation.FileId);

				var items =
					await GetItemsByPermanentIdsAsync(new[] {permanentId}, ct).ConfigureAwait(false);
				// An unresolved id leaves the dictionary empty; FirstOrDefault then yields a
				// default pair whose Value is null.
				return items.FirstOrDefault().Value;
			}
			catch (ExpectedException e)
			{
				_logger.Log(LogType.Error, e,
					"Unable to retrieve Web URL for the File Item : {0}", extendedFolderInformation.Name);
				return null;
			}
		}

		public async Task<CloudStorageFileDetails> GetCloudStorageFileDetailsAsync(
			ExecutionContext executionContext, FileSystemId fileSystemId, CancellationToken ct)
		{
			var requestContext = new RequestContext(_authenticator, executionContext);
			var fileMetaData = fileSystemId.ToFileMetaData();

			var storageUrn = fileMetaData.StorageUrn;
			// Size and hash come from the storage object named by the metadata's storage URN, not
			// from the item record.
			var ossObject = StorageClientHelpers.GetOssObject(new Uri(storageUrn));

			var scopes = await _scopesHelper.GetProjectScopesAsync(executionContext, fileSystemId, ct).ConfigureAwait(false);

			var fileTransferResult = await _fileTransferClient.GetObjectDetailsAsync(ossObject.Bucket, ossObject.Key, scopes,
				requestContext.RequestId, ct);
			return new CloudStorageFileDetails(fileTransferResult.FileSize, fileTransferResult.Hash);
		}

		public async Task<NamingStandardRuleConfiguration> GetNamingStandardAsync(ExecutionContext executionContext,
			IFileSystemId folderId, IFolderNamingStandard folderNamingStandard, CancellationToken ct)
		{

			// Uses the id of the first naming standard on the folder, so the folder must carry at
			// least one; the request takes the trimmed project id.
			var projectId = TrimForgeDmBDotPrefix(folderId.ExtractProjectId());
			return await _accDocsClient.GetNamingStandardRuleAsync(
				new GetNamingStandardRuleRequest(
					projectId,
					folderNamingStandard.NamingStandards.FirstOrDefault().Id));
		}

		public async Task<IDictionary<string, IFolderNamingStandard>> GetNamingStandardsAsync(
			ExecutionContext executionContext, IFileSystemId folderId, IEnumerable<string> urns, int batchSize, CancellationToken ct)
		{
			var projectId = TrimForgeDmBDotPrefix(folderId.ExtractProjectId());
			// Capacity is set to the URN count; urns is enumerated here and again by BatchSource.
			var results = new Dictionary<string, IFolderNamingStandard>(urns.Count());

			// Example: seven URNs with batchSize 3 produce requests of 3, 3 and 1 URNs.
			foreach (var urnBatch in BatchSource(urns, batchSize))
			{
				var batchUrns = urnBatch;
				var foldersResponse = await _accDocsClient
					.GetFoldersByUrnsAsync<FolderResponse>(new GetFoldersRequest(projectId, batchUrns))
					.ConfigureAwait(false);

				foreach (var result in foldersResponse.results)
				{
					// A folder without naming standards gets an empty standard rather than null;
					// Add throws if the service returns the same URN twice across batches.
					var folderNamingStandard = new FolderNamingStandardLocal(result.NamingStandards ?? []);
					results.Add(result.Urn, folderNamingStandard);
				}
			}

			return results;
		}

		public async Task<IEnumerable<NameBlockRule>> GetFolderAttributeDefinitionsAsync(ExecutionContext executionContext, IFileSystemId folderId, CancellationToken ct)
		{
			// Cancellation is checked only here; the client calls below take no token.
			ct.ThrowIfCancellationRequested();

			var attributes = await _accDocsClient.GetFolderAttributesAsync(
				TrimForgeDmBDotPrefix(folderId.ExtractProjectId()),
				folderId.UniqueId.Value).ConfigureAwait(false);

			// No attributes means no constraint lookup and an empty result.
			if (!attributes.Any())
			{
				return Enumerable.Empty<NameBlockRule>();
			}

			var constraintsMap = await FetchConstraintsMap().ConfigureAwait(false);
			var rules = new List<NameBlockRule>(attributes.Count());

			foreach (var attr in attributes)
			{
				// Attributes missing from the map leave constraint null, which ResolveConstraints
				// turns into all-null limits.
				constraintsMap.TryGetValue(attr.Id, out var constraint);
				rules.Add(MapToNameBlockRule(attr, constraint));
			}

			return rules;

			// Captures attributes and folderId, and asks in one batch call for constraints of only
			// the attributes flagged HasConstraint.
			async Task<IReadOnlyDictionary<int, AttributeConstraint>> FetchConstraintsMap()
			{
				var withConstraints = attributes.Where(a => a.HasConstraint).ToList();
				if (withConstraints.Count == 0)
				{
					return new Dictionary<int, AttributeConstraint>();
				}

				var projectId = TrimForgeDmBDotPrefix(folderId.ExtractProjectId());
				var ids = withConstraints.Select(a => a.Id).ToArray();
				var batchConstraints = await _accDocsClient
					.GetFolderAttributeConstraintsAsync(projectId, ids)
					.ConfigureAwait(false);

				// Only the first constraint per attribute is kept; a repeated AttributeId in the
				// response makes ToDictionary throw.
				return batchConstraints.ToDictionary(
					x => x.AttributeId,
					x => x.Constraints.FirstOrDefault());
			}
		}

		private static string GetPropertyValue(
			IReadOnlyDictionary<string, IFileSystemPropertyValue> properties, string propertyName)
		{
			// A missing key leaves propertyValue null and the method returns null; otherwise the
			// value's ToString form is returned.
			properties.TryGetValue(propertyName, out var propertyValue);

			string propertyStringValue = null;
			if (propertyValue != null)
			{
				propertyStringValue = propertyValue.Value.ToString();
			}

			return propertyStringValue;
		}

		public ProjectId GetProjectIdForItem(IFileSystemId itemId)
		{
			//most of our usage of the projectId generally works off of the BIM 360/ACC restified URN that the public API expects, but
			//events don't work like that - their projectId value is just the GUID that we strip off of restified URN
			var projectGuid = itemId.ExtractProjectId();
			return new ProjectId(projectGuid);
		}

		public async Task<bool> ProcessFileViewablesAsync(IEnumerable<FileSystemId> fileSystemIds, int processViewableApiBatchSize, CancellationToken ct)
		{
			// The project id comes from the first id alone, which must carry File-format metadata,
			// and is used as stored, without trimming; an empty sequence makes First() throw.
			var projectId = GetProjectId(fileSystemIds.First());
  
			if (string.IsNullOrEmpty(projectId))
			{
				_logger.Log(LogType.Warning, "{'error'},  {'Reason'}", Resources.ProcessViewableErrorMsg,
					"Project ID is empty");
				return false;
			}

			// Ids whose version URN is null or empty are dropped, so fewer URNs than ids may be
			// sent.
			var fileVersionUrnList = GetfileVersionUrns(fileSystemIds);
			if (!fileVersionUrnList.Any())
			{
				_logger.Log(LogType.Warning,  "{'error'},  {'Reason'} ",  Resources.ProcessViewableErrorMsg,
					"File version URN list is empty");
				return false;
			}
			
			var finalResult = true;

			// Example: five URNs with batch size 2 give calls for items 0-1, 2-3 and 4; a failed
			// batch makes the result false, but later batches still run.
			for (int i = 0; i < fileVersionUrnList.Count; i += processViewableApiBatchSize)
			{
				var apiBatch = fileVersionUrnList.Skip(i).Take(processViewableApiBatchSize);
				try
				{
					var request = new ProcessViewableRequest(projectId, apiBatch);
					var apiResult = await _accDocsClient.ProcessFileViewablesAsync(request).ConfigureAwait(false);
					// The &= keeps the result true only while every batch reports success.
					finalResult &= apiResult;

				}
				catch (Exception ex)
				{
					_logger.Log(LogType.Error, "{'error'}, {'Reason'}",
						Resources.ProcessViewableErrorMsg,ex.Message );
					finalResult = false;
				}
			}

			// One summary entry is logged after all batches, at Information on full success and at
			// Warning otherwise.
			_logger.Log(finalResult ? LogType.Information : LogType.Warning,
				finalResult ? Resources.ProcessViewableSuccessMsg : Resources.ProcessViewableErrorMsg);

			return finalResult;
		}

		public async Task<bool> HasNamingStandardAsync(IFileSystemId folderId)
		{
			// True when the project has any naming standard; a null response counts as none.
			var request = new GetProjectNamingStandardsRequest(TrimForgeDmBDotPrefix(folderId.ExtractProjectId()), 1, 0);
			var response = await _accDocsClient.GetProjectNamingStandardsAsync(request).ConfigureAwait(false);
			return response != null && response.Any();
		}

		public async Task<IReadOnlyDictionary<IFileSystemId, IReadOnlyList<FileCustomAttribute>>> GetFileAttributeValuesAsync(ExecutionContext executionContext, IFileSystemId parentFolderId,
			IEnumerable<IFileSystemId> fileIds, CancellationToken ct)
		{
			Check.IsNotNull(parentFolderId, nameof(parentFolderId));
			Check.IsNotNull(fileIds, nameof(fileIds));

			var projectId = TrimForgeDmBDotPrefix(parentFolderId.ExtractProjectId());
			if (string.IsNullOrEmpty(projectId))
			{
				throw new ArgumentException("Parent folder must belong to a project.", nameof(parentFolderId));
			}

			// The ids are materialised once because they are walked several times below.
			var fileIdsList = fileIds.ToList();
			if (fileIdsList.Count == 0)
			{
				return new Dictionary<IFileSystemId, IReadOnlyList<FileCustomAttribute>>();
			}

			// Only File-format ids with a version URN are sent; all other ids keep an empty
			// attribute list in the result.
			var idsWithVersionUrn = new List<(IFileSystemId FileId, string VersionUrn)>();
			foreach (var fileId in fileIdsList)
			{
				var metaData = MetaData.Deserialize(fileId.MetaData);
				if (metaData.Format == MetaDataFormat.File)
				{
					var fileMeta = metaData.DeserializeFileData();
					if (!string.IsNullOrEmpty(fileMeta.VersionUrn))
					{
						idsWithVersionUrn.Add((fileId, fileMeta.VersionUrn));
					}
				}
			}

			// With nothing to request, every input id is returned with an empty list and no call
			// is made.
			if (idsWithVersionUrn.Count == 0)
			{
				var emptyResult = new Dictionary<IFileSystemId, IReadOnlyList<FileCustomAttribute>>();
				foreach (var fileId in fileIdsList)
				{
					emptyResult[fileId] = [];
				}
				return emptyResult;
			}

			var versionUrns = idsWithVersionUrn.Select(x => x.VersionUrn).ToList();

			var request = new BatchGetDocumentsRequest(projectId, versionUrns);
			var response = await _accDocsClient.BatchGetDocumentsAsync(request).ConfigureAwait(false);

			var result = new Dictionary<IFileSystemId, IReadOnlyList<FileCustomAttribute>>();
			// Every input id starts with an empty list, so ids the service does not return still
			// appear as keys.
			foreach (var fileId in fileIdsList)
			{
				result[fileId] = [];
			}

			foreach (var doc in response.Results)
			{
				// A document without an included version or custom attributes yields an empty
				// list.
				var customAttributes = doc.IncludedVersion?.CustomAttributes
					?.Select(ca => new FileCustomAttribute(ca.Id, ca.Name, ca.Value))
					.ToList() ?? new List<FileCustomAttribute>();

				// Documents are matched to ids by comparing doc.Urn with each id's unique id
				// ordinally, and the first match wins; no match gives a default tuple with a null
				// FileId, which is ignored.
				var match = idsWithVersionUrn.FirstOrDefault(x =>
					string.Equals(x.FileId.UniqueId.Value, doc.Urn, StringComparison.Ordinal));
				if (match.FileId != null)
				{
					result[match.FileId] = customAttributes;
				}
			}

			return result;
		}

		/// <summary>
		/// Collects external properties of an item, used by data explorer
		/// </summary>
		public async Task<IDictionary<string, string>> GetDataExplorerPropertiesAsync(FileSystemId fileSystemId)
		{
			// Keys compare case-insensitively; only File-format ids fill the dictionary, and any
			// other format returns it empty.
			var dic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			var itemId = fileSystemId;
			var metaData = MetaData.Deserialize(itemId.MetaData);
			switch (metaData.Format)
			{
				case MetaDataFormat.File:
				{
					var requestContext = new RequestContext(_authenticator, ExecutionContext.Empty);
					// The raw response is read because the description and model details live in
					// its JSON document; the call runs with an empty context and no cancellation.
					var fileResponse = await _forgeDm.GetRawFileAsync(requestContext, fileSystemId, CancellationToken.None).ConfigureAwait(false);
					var item = fileResponse.Item;
					var doc = fileResponse.Document;
					var description = string.Empty;
					// Example: a first resource whose attributes hold extension.data.description
					// "Level 2" gives "Level 2"; any missing step in the path leaves the empty
					// string.
					var description2 = doc?.Resources?.FirstOrDefault()?.Attributes?["extension"]?["data"]?["description"];
					if (description2 != null)
					{
						description = description2.ToString();
					}
	                
					dic.Add(Resources.PropertyDisplayName_Description, description ?? string.Empty);
					dic.Add(Resources.PropertyDisplayName_VersionLabel, RemoteObjectFactory.VersionValue(item.TipVersion.VersionNumber).DisplayValue ?? string.Empty);
					dic.Add(Resources.PropertyDisplayName_FileSize, RemoteObjectFactory.FileSizeValue(item.TipVersion.StorageSize).DisplayValue ?? string.Empty);

					// Times are converted from UTC to the machine's local zone and formatted with
					// the current culture's long date and time patterns.
					var createTime = item.CreateTime.UtcDateTime.ToLocalTime();
					dic.Add(Resources.PropertyDisplayName_CloudCreatedAt, createTime.ToLongDateString() + " " + createTime.ToLongTimeString());

					var updateTime = item.LastModifiedTime.UtcDateTime.ToLocalTime();
					dic.Add(Resources.PropertyDisplayName_CloudLastModifiedAt, updateTime.ToLongDateString() + " " + updateTime.ToLongTimeString());

					dic.Add(Resources.PropertyDisplayName_LastModifiedBy, item.TipVersion?.CreateUserName ?? string.Empty);

					// N/A stays when the tip version is not the specialised type checked below,
					// and also for NONE or any unlisted status; only CONFORMING and NON_CONFORMING
					// map to localized values.
					var conformingStatus = "N/A";
					if (item.TipVersion is Forge_Dm_Client.Entities.Bim360.Bim360FileVersion tipVersion)
					{
						switch (tipVersion.ConformingStatus)
						{
							case "NONE":
								break;

							case "CONFORMING":
								conformingStatus = Resources.PropertyValue_Compliant;
								break;

							case "NON_CONFORMING":
								conformingStatus = Resources.PropertyValue_NonCompliant;
								break;
						}
					}

					dic.Add(Resources.PropertyDisplayName_ConformingStatus, conformingStatus);
					dic.Add(Resources.PropertyDisplayName_LockStatus,
						item.Reserved ? Resources.PropertyValue_Locked : Resources.PropertyValue_NotLocked);
					dic.Add(Resources.PropertyDisplayName_LockedBy, item.Reserved ? item.ReservedUserName : string.Empty);

					// The collaboration flag is added only for .rvt names; it is true when the
					// first included resource's extension type ends with :C4RModel and its
					// modelType is multiuser, both compared case-insensitively.
					if (new FileInfo(item.TipVersion.Name).Extension.Equals(".rvt", StringComparison.OrdinalIgnoreCase))
					{
						var value = false;
						var include = doc?.Included?.FirstOrDefault()?.Attributes;
						if (include != null)
						{
							var isC4r = include["extension"]?["type"]?.ToString()?.EndsWith(":C4RModel", StringComparison.OrdinalIgnoreCase) ?? false;
							var isMultiuser = include["extension"]?["data"]?["modelType"]?.ToString()?.Equals("multiuser", StringComparison.OrdinalIgnoreCase) ?? false;
							value = isC4r && isMultiuser;
						}

						dic.Add(Resources.PropertyDisplayName_RevitCWS, value ? bool.TrueString : bool.FalseString);
					}

					break;
				}

				default:
					break;
			}

			return dic;
		}

		private static string GetProjectId(FileSystemId fileSystemId)
		{
			// Goes through GetFileMetaData, so an id that is not File-format fails its check.
			return GetFileMetaData(fileSystemId).ProjectId;
		}

		private static List<string> GetfileVersionUrns(IEnumerable<FileSystemId> fileSystemIds)
		{
			var urnList = new List<string>();
			foreach (var fileSystemId in fileSystemIds)
			{
				// Every id must carry File-format metadata; an empty version URN is skipped rather
				// than rejected.
				var fileVersionUrn = GetFileVersionUrn(fileSystemId);
				if (!string.IsNullOrEmpty(fileVersionUrn))
				{
					urnList.Add(fileVersionUrn);
				}
			}
			return urnList;
		}

		private static string GetFileVersionUrn(FileSystemId fileSystemId)
		{
			return GetFileMetaData(fileSystemId).VersionUrn;
		}

		/// <summary>
		/// Converts a Melvitia FileSystemId.MetaData object into a ACCDocsFileMetaData object.
		/// </summary>
		public static IFileMetaData GetFileMetaData(Melvitia.FileSystem.Common.Contracts.FileSystemId id)
		{
			// Check fails when the metadata is blank or not in File format, before any file data
			// is deserialized.
			Check.IsNotNullOrWhitespace(id.MetaData, nameof(id.MetaData));

			var metaData = MetaData.Deserialize(id.MetaData);
			Check.IsTrue(metaData.Format == MetaDataFormat.File, nameof(id));

			return metaData.DeserializeFileData();
		}

		private async Task<RemoteFile> CreateRemoteFileForMovedResponseAsync(
			RequestContext requestContext,
			DocumentResponse documentResponse,
			IFileMetaData fileMetaData,
			CancellationToken ct)
		{
			if(documentResponse == null)
			{
				throw new ExpectedException("Move or rename document response did not contain a document result.");
			}
			// Hub and project come from the original file; the parent folder prefers the response,
			// then the old value, then empty; storage, name and tip version come only from the
			// response.
			var computedFileMetaData = MetaData.CreateFileMetaData(
				fileMetaData.HubId,
				fileMetaData.ProjectId,
				documentResponse.ParentFolderUrn ?? fileMetaData.ParentFolderUrn ?? string.Empty,
				documentResponse.IncludedVersion?.StorageUrn ?? string.Empty,
				documentResponse.Name ?? string.Empty,
				documentResponse.TipVersionUrn ?? string.Empty);

			// The response's document URN becomes the unique id, and the file is fetched again so
			// the result reflects what the server now stores.
			var fileId = new FileSystemId(
				new SyncObjectId(documentResponse.Urn),
				computedFileMetaData
			);

			return await _forgeDm.GetFileAsync(
				requestContext,
				fileId,
				ct)
				.ConfigureAwait(false);
		}

		private async Task<MoveDocumentResponse> HandleMoveDocumentsAsync(MoveDocumentRequest request)
		{

			var parsedResult = await _accDocsClient.MoveDocumentsAsync(request).ConfigureAwait(false);

			// Only the first error is logged and put into the exception text as code, title and
			// detail on separate lines; further errors are not reported.
			if (parsedResult.Errors.Any())
			{
				var error = parsedResult.Errors.First();
				_logger.Log(LogType.Error, "{'error'}, {'Reason'}", error.Title, error.Detail);
				throw new ExpectedException(
					error.Code + " " + Environment.NewLine + " " + error.Title + " " +
					Environment.NewLine + " " + error.Detail + "  ");
			}

			return parsedResult;
		}

		private async Task<DocumentResponse> HandleRenameDocumentWithAttributesAsync(
			RenameDocumentWithAttributesRequest request)
		{
			return await _accDocsClient.RenameDocumentWithAttributesAsync(request).ConfigureAwait(false);
		}

		public async Task<IEnumerable<IReferencedRemoteFile>> GetReferencedItemsAsync(IFileSystemId fileId,
			CancellationToken ct)
		{
			Check.IsNotNull(fileId, nameof(fileId));

			try
			{
				var requestContext = new RequestContext(_authenticator, ExecutionContext.Empty);
				// References are fetched with an empty execution context, and the logger is passed
				// to the client.
				var referencedItems = await _forgeDm.GetReferencedItemsAsync(requestContext, fileId, _logger, ct).ConfigureAwait(false);

				if (!referencedItems.Any())
				{
					_logger.Log(LogType.Information, "No references found for file {0}", fileId.UniqueId.Value);
					return Array.Empty<IReferencedRemoteFile>();
				}

				_logger.Log(LogType.Information, "Found {0} references for file {1}",
					referencedItems.Count, fileId.UniqueId.Value);

				return referencedItems;
			}
			catch (Exception ex)
			{
				// The failure is logged with the file id and rethrown with a bare throw, which
				// keeps the original stack trace.
				_logger.Log(LogType.Error, ex, "Failed to get referenced items for file {0}", fileId.UniqueId.Value);
				throw;
			}
		}

		public Task<FileSystemId> GetItemFromDataAsync(string data)
		{
			// Always completes with null, so for this source no data string maps to an item.
			return Task.FromResult<FileSystemId>(null);
		}

		public bool IsProjectMatch(ICommonWorkspaceProjectInfo projectInfo, IFileSystemId projectFileSystemId)
		{
			// With the mapping enabled, the project id is read from unified metadata and compared
			// as a ProjectId with the common-workspace id; otherwise the trimmed project-metadata
			// id is compared with SourceId, ignoring case.
			if (_accDocsProjectIdMapping.IsEnabled)
			{
				var metaData = UnifiedMetaDataHelper.DeserializeUnifiedMetaData(projectFileSystemId.MetaData);
				return projectInfo.CommonWorkspaceId == new ProjectId(metaData.ProjectId);	
			}

            // Without a source id there is nothing to compare against, so the project never
            // matches.
            if (projectInfo.SourceId == null)
            {
                return false;
            }

            return TrimForgeDmBDotPrefix(GetProjectMetaData(projectFileSystemId).ProjectId).Equals(projectInfo.SourceId, StringComparison.OrdinalIgnoreCase);
		}

		public bool IsProjectInHub(ICommonWorkspaceHubInfo hubInfo, IFileSystemId projectFileSystemId)
		{
			if (_accDocsProjectIdMapping.IsEnabled)
			{
                // The hub id from unified metadata is compared directly with the common-workspace
                // id, ignoring case.
                var metaData = UnifiedMetaDataHelper.DeserializeUnifiedMetaData(projectFileSystemId.MetaData);
				return metaData.HubId.Equals(hubInfo.CommonWorkspaceId, StringComparison.OrdinalIgnoreCase);
			}

            if (hubInfo.SourceId == null)
            {
                return false;
            }

            return TrimForgeDmBDotPrefix(GetProjectMetaData(projectFileSystemId).HubId).Equals(hubInfo.SourceId, StringComparison.OrdinalIgnoreCase);
		}

		public bool IsHubMatch(ICommonWorkspaceHubInfo hubInfo, IFileSystemId hubFileSystemId)
		{
            if (hubInfo.SourceId == null)
            {
                return false;
            }

            // The hub's unique id is compared after removing "b.", so "b.9c1e" matches a SourceId
            // of "9C1E".
            return TrimForgeDmBDotPrefix(hubFileSystemId.UniqueId.Value).Equals(hubInfo.SourceId, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Removes only a leading "b.": "b.abc" gives "abc" and "abc" is unchanged; a null argument
		/// throws.
		/// </summary>
		private static string TrimForgeDmBDotPrefix(string s) =>
			s.StartsWith("b.") ? s.Substring(2) : s;

		private static IProjectMetaData GetProjectMetaData(IFileSystemId projectFileSystemId)
		{
			var metaData = MetaData.Deserialize(projectFileSystemId.MetaData).DeserializeProjectData();
			return metaData;
		}

		public string GetAppHandlerUri(IFileSystemId fileId, IFileSystemId hubId)
		{
			throw new NotImplementedException();
		}

		public async Task<(string, string)> ResolveSubscriptionMetaDataAsync(CWHubInfo hub, CWProjectInfo project,
			CancellationToken ct)
		{
			var rootFolderId = string.Empty;
			// The provider is asked for a root folder id only when the project has both a
			// collection id and a file-system id.
			var collectionId = project.CollectionId;
			if (!string.IsNullOrEmpty(collectionId))
			{
				var projectFileSystemId = project.FileSystemId;
				if (!string.IsNullOrEmpty(projectFileSystemId))
				{
					try
					{
						var resolvedRootFolderId = await _projectRootFolderProvider
							.TryGetRootFolderIdAsync(collectionId, projectFileSystemId)
							.ConfigureAwait(false);
						if (!string.IsNullOrEmpty(resolvedRootFolderId))
						{
							rootFolderId = resolvedRootFolderId;
						}
					}
					catch (Exception ex) when (!(ex is OperationCanceledException))
					{
						_logger.Log(LogType.Warning, ex,
							"Failed to retrieve rootFolderId from L2FS for AccDocs project {ProjectId}; falling back to RootFolderId.",
							project.ProjectId);
					}
				}
			}

			// Empty means no lookup ran or it returned nothing; the project's own root folder id
			// is then used, passed through EnsureForgeDmProjectIdPrefix.
			if (rootFolderId.Length == 0)
			{
				rootFolderId = UnifiedMetaDataHelper.EnsureForgeDmProjectIdPrefix(project.RootFolderId ?? string.Empty);
			}

			var hubSourceId = !string.IsNullOrEmpty(hub.HubSourceId)
				? UnifiedMetaDataHelper.EnsureForgeDmProjectIdPrefix(hub.HubSourceId)
				: string.Empty;
			// The mapping always stores the project's own root folder id, not the one from the
			// provider, together with the hub source id or an empty string.
			var projectRootFolderId = UnifiedMetaDataHelper.EnsureForgeDmProjectIdPrefix(project.RootFolderId ?? string.Empty);
			_accDocsProjectIdMapping.AddOrUpdate(project.ProjectId, projectRootFolderId, hubSourceId);

			// The unified metadata is built from the chosen root folder id and returned with it.
			var unifiedMetaData = UnifiedMetaDataHelper.BuildUnifiedMetaData(project, rootFolderId);
			return (rootFolderId, unifiedMetaData);
		}

		internal static IEnumerable<IEnumerable<string>> BatchSource(IEnumerable<string> source, int batchSize)
		{
			// Lazy: each batch re-evaluates the rest of the source through stacked Skip calls, so
			// the input is enumerated again for every batch.
			while (source.Any())
			{
				yield return source.Take(batchSize);
				source = source.Skip(batchSize);
			}
		}

		internal static NameBlockRule MapToNameBlockRule(
			FolderCustomAttributeDefinition attr,
			AttributeConstraint constraint)
		{
			var (maxLength, minLength, fixedLength, regex) = ResolveConstraints(constraint);
			// Null options become an empty array, the rule is optional when the attribute is not
			// required, and a null description or regex becomes an empty string.
			var options = attr.Options ?? Enumerable.Empty<Option>();

			return new NameBlockRule(
				attr.Id,
				attr.Name,
				attr.Type,
				attr.Description ?? string.Empty,
				options.ToArray(),
				!attr.Required,
				minLength,
				maxLength,
				fixedLength,
				regex ?? string.Empty);
		}

		internal static (int? MaxLength, int? MinLength, int? FixedLength, string Regex) ResolveConstraints(
			AttributeConstraint constraint)
		{
			if (constraint == null)
			{
				return (null, null, null, null);
			}

			// Fixed length comes from a length type of FIXED, trimmed and case-insensitive, or
			// from equal min and max. Example: min 4 and max 4 give fixed 4; type " fixed " with
			// only max 6 gives fixed 6; min 2 and max 8 without FIXED give null.
			var lengthType = constraint.LengthType;
			var isFixedByType = string.Equals(
				lengthType?.Trim(),
				"FIXED",
				StringComparison.OrdinalIgnoreCase);
			var isFixedByRange = constraint.MinLength.HasValue && constraint.MaxLength.HasValue &&
				constraint.MinLength == constraint.MaxLength;
			var isFixed = isFixedByType || isFixedByRange;
			int? fixedLength = isFixed ? (constraint.MinLength ?? constraint.MaxLength) : null;
			// The fourth element is filled from the constraint's Default value.
			return (constraint.MaxLength, constraint.MinLength, fixedLength, constraint.Default);
		}
	}
}
