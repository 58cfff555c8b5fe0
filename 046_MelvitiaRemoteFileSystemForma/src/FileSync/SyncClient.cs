/*
 * Runs one incremental sync pass for a subscribed folder tree. It asks a status endpoint whether
 * folders, documents and permissions changed since the stored tokens, refreshes permissions when
 * needed, then downloads folder and document change sets in parallel. Those changes become remote
 * file and folder objects that the base class publishes. The three tokens live together in
 * _currentSyncToken, which is replaced as a whole by the main pass, the permissions retrieval and
 * the failure hooks. A reset or overwrite signal skips conversion and publishes an empty
 * overwrite, leaving the folder and document tokens unchanged.
 */
using Autodesk.Common;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma.FileSync.Models;
using MediatR;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.HttpClient.Forma.Responses;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.RemoteFileSystem.Forma.Notifications;
using Melvitia.RemoteFileSystem.Forma.Permissions;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Forma.FileSync
{
	internal sealed class SyncClient : SyncClientBase, ISyncClient, IDisposable
	{
		private ISyncClientApiHelper _apiHelper;
		private ISyncUpdateFactory _syncUpdateFactory;
		private IRemoteObjectFactory _remoteObjectFactory;
		private IMediator _mediator;
		private FileSystemId _subscriptionSlotId;
		private string _subscriptionRootPath;
		/// <summary>
		/// Maps a placeholder parent response to the URN of its own parent, worked out from the
		/// ancestor chain. Keys compare by reference, and entries go away with the response
		/// objects, so no cleanup is needed.
		/// </summary>
		private readonly ConditionalWeakTable<IFolderResponse, string> _folderResponseToParentUrn = new ConditionalWeakTable<IFolderResponse, string>();
		/// <summary>
		/// When no token was supplied this is null, and every reader then falls back to an empty
		/// string for each of the three tokens.
		/// </summary>
		private ISyncToken _currentSyncToken;

		/// <summary>
		/// The project id becomes the root path handed to the object factory, and the base class
		/// gets a sync reason derived from the stored token and the resubscribe flag.
		/// </summary>
		public SyncClient(ISyncClientApiHelper apiHelper, ISyncUpdateFactory syncUpdateFactory, IAuthenticator authenticator,
			IRemoteObjectFactory remoteObjectFactory, IMediator mediator, IRemoteFileSystemSubscriber subscriber, ILogger logger,
			IRemotePermissionsConsumer remotePermissionsConsumer, string driveType, FileSystemId subscriptionSlotId, FileSystemId syncFolderId,
			bool isResubscribe, string syncToken, string projectId, Melvitia.RemoteFileSystem.Common.Permissions.IPermissionsSyncPolicy permissionsSyncPolicy)
			: base(SubscriptionSyncReasonHelper.From(syncToken, isResubscribe), syncFolderId, subscriber, logger, authenticator,
				remotePermissionsConsumer, driveType, permissionsSyncPolicy)
		{
			_apiHelper = apiHelper;
			_syncUpdateFactory = syncUpdateFactory;
			_remoteObjectFactory = remoteObjectFactory;
			_mediator = mediator;
			_subscriptionSlotId = subscriptionSlotId;
			_subscriptionRootPath = projectId;
			// The token is the JSON that GetCurrentSyncToken wrote; an empty one starts from scratch.
			_currentSyncToken = string.IsNullOrEmpty(syncToken) ? null : JsonConvert.DeserializeObject<SyncToken>(syncToken);
		}

		protected override bool SeparatedPermissionsSync => false;

		/// <summary>
		/// A null token serializes as the JSON text null, which the constructor deserializes back
		/// to null, so the empty state round-trips.
		/// </summary>
		protected override string GetCurrentSyncToken() => JsonConvert.SerializeObject(_currentSyncToken);

		public void Dispose() => _apiHelper.Dispose();

		private Task<IEnumerable<IDataSyncResponse<IFolderResponse>>> GetFolderSyncResponsesAsync(string initialSyncToken, CancellationToken cancellationToken) => GetSyncResponsesAsync<IFolderResponse, FolderSyncCommenced, FolderSyncCompleted>(initialSyncToken, cancellationToken, _apiHelper.GetFolderSyncResponsesAsync);

		private Task<IEnumerable<IDataSyncResponse<IDocumentResponse>>> GetDocumentSyncResponsesAsync(string initialSyncToken, CancellationToken cancellationToken) => GetSyncResponsesAsync<IDocumentResponse, FileSyncCommenced, FileSyncCompleted>(initialSyncToken, cancellationToken, _apiHelper.GetDocumentSyncResponsesAsync);

		/// <summary>
		/// The commenced notification goes out before the fetch and the completed one only after it
		/// returns. If the fetch throws, no completed notification is published and the exception
		/// propagates.
		/// </summary>
		private async Task<IEnumerable<IDataSyncResponse<T>>> GetSyncResponsesAsync<T, TCommencedNotification, TCompletedNotification>(string? initialSyncToken, CancellationToken cancellationToken, Func<string, CancellationToken, Task<IEnumerable<IDataSyncResponse<T>>>> getSyncResponsesAsyncFunc) where TCommencedNotification : new() where TCompletedNotification : new()
		{
			await _mediator.Publish(new TCommencedNotification()).ConfigureAwait(false);
			var responses = await getSyncResponsesAsyncFunc(initialSyncToken, cancellationToken).ConfigureAwait(false);
			await _mediator.Publish(new TCompletedNotification()).ConfigureAwait(false);
			return responses;
		}

		/// <summary>
		/// Returns the received folders plus any ancestor in a folder's Parents that was not itself
		/// received. Parents are read root first: the first ancestor gets projectRoot as its
		/// parent, and each later one gets the ancestor before it. For example, folder C with
		/// Parents [A, B], where only C arrived, yields A under projectRoot and B under A. An empty
		/// input is returned as is.
		/// </summary>
		private IEnumerable<IFolderResponse> CreatePlaceholderParentFolders(IEnumerable<IFolderResponse> syncFoldersReceived, string projectRoot)
		{
			if (!syncFoldersReceived.Any())
				return syncFoldersReceived;

			// ToDictionary throws if two received folders share a URN. Keys compare ordinally, so
			// URNs differing only in case stay distinct.
			var foldersToCreatePlaceholderFor = syncFoldersReceived.ToDictionary(s => s.Urn, StringComparer.Ordinal);

			foreach (var folder in syncFoldersReceived)
			{
				// Folders without a parent chain or with an empty path add no placeholders but are
				// still returned.
				if (folder.Parents == null || string.IsNullOrEmpty(folder.Path))
					continue;

				var parentUrn = projectRoot;

				foreach (var parent in folder.Parents)
				{
					// An ancestor that was received, or already added from another folder's chain,
					// keeps its existing entry. Only the first placeholder seen for a URN is
					// recorded.
					if (!foldersToCreatePlaceholderFor.ContainsKey(parent.Urn))
					{
						_folderResponseToParentUrn.Add(parent, parentUrn);
						foldersToCreatePlaceholderFor.Add(parent.Urn, parent);
					}

					parentUrn = parent.Urn;
				}
			}

			return foldersToCreatePlaceholderFor.Values;
		}

		/// <summary>
		/// Returns false when the pass ends in an overwrite and true after a normal publish.
		/// Statuses come first because they decide both the permissions step and which change sets
		/// are downloaded.
		/// </summary>
		protected override async Task<bool> SyncImplementationAsync(CancellationToken ct)
		{
			var folderSyncToken = _currentSyncToken?.FoldersSyncToken ?? string.Empty;
			var documentSyncToken = _currentSyncToken?.DocumentsSyncToken ?? string.Empty;
			var permissionSyncToken = _currentSyncToken?.PermissionsSyncToken ?? string.Empty;

			var stopWatch = new Stopwatch();
			stopWatch.Start();

			var syncStatuses = await GetSyncStatusesAsync(folderSyncToken, documentSyncToken, permissionSyncToken, ct).ConfigureAwait(false);
			// Unlike the skip test in GetSyncStatusesAsync, this ignores authentication. An
			// unauthenticated user is handled by SyncPermissionsFromStatusAsync returning early.
			var statusApiSkipped = string.IsNullOrWhiteSpace(folderSyncToken) || string.IsNullOrWhiteSpace(documentSyncToken);
			await SyncPermissionsFromStatusAsync(syncStatuses, permissionSyncToken, statusApiSkipped, ct).ConfigureAwait(false);

			var hasOverwrite = syncStatuses.HasOverwrite;
			ISyncUpdates? updates = null;

			// An overwrite reported by the status call skips the downloads entirely. A reset
			// requested by the downloaded updates is routed into the same overwrite path.
			if (!hasOverwrite)
			{
				updates = await DownloadSyncUpdatesAsync(syncStatuses, ct).ConfigureAwait(false);

				if (updates.UpdateResult == SyncUpdateResult.ResetRequested)
				{
					hasOverwrite = true;
				}
			}

			var currentFiles = new List<IRemoteFile>();
			var deletedFiles = new List<FileSystemId>();
			var currentFolders = new List<IRemoteFolder>();
			var deletedFolders = new List<FileSystemId>();

			// The overwrite publish carries empty lists and does not advance the folder or
			// document tokens, so the next pass starts from the same position.
			if (hasOverwrite || (updates?.RequiresResubscribeFromProjectFilesDeletion ?? false))
			{
				await PublishSyncUpdatesAsync(true, currentFiles, deletedFiles, currentFolders, deletedFolders, ct).ConfigureAwait(false);
				return false;
			}

			var currentUserId = Authenticator.UserId;

			var folderSyncUpdate = updates?.FolderSyncUpdate;
			GetSyncFolderUpdates(folderSyncUpdate?.UrnToCurrent.Values ?? Array.Empty<IFolderResponse>(), folderSyncUpdate?.Deleted ?? Array.Empty<IFolderResponse>(), currentUserId, currentFolders, deletedFolders);

			var documentSyncUpdate = updates?.DocumentSyncUpdate;
			GetSyncDocumentUpdates(documentSyncUpdate?.UrnToCurrent.Values ?? Array.Empty<IDocumentResponse>(), documentSyncUpdate?.Deleted ?? Array.Empty<IDocumentResponse>(), currentUserId, currentFiles, deletedFiles);

			// The elapsed time logged covers the status call, permissions work, downloads and
			// conversion, but not publishing.
			stopWatch.Stop();

			LogSyncFilesAndFolders(stopWatch.Elapsed, currentFiles, deletedFiles, currentFolders, deletedFolders);

			// The permissions token is read from the field rather than the local copy, because
			// SyncPermissionsFromStatusAsync may have cleared or advanced it above. The token is
			// advanced before publishing so the published response carries it, and put back if
			// publishing throws, so the next pass fetches these changes again.
			var previousSyncToken = _currentSyncToken;
			// The folder and document tokens each move to the update set's next token, or stay put
			// when the set or its next token is null.
			_currentSyncToken = new SyncToken(folderSyncUpdate?.NextSyncToken ?? folderSyncToken, documentSyncUpdate?.NextSyncToken ?? documentSyncToken, _currentSyncToken?.PermissionsSyncToken ?? string.Empty);

			try
			{
				await PublishSyncUpdatesAsync(hasOverwrite, currentFiles, deletedFiles, currentFolders, deletedFolders, ct).ConfigureAwait(false);
			}
			catch
			{
				_currentSyncToken = previousSyncToken;
				throw;
			}

			return true;
		}

		/// <summary>
		/// The permissions token advances to the NextSyncToken of the last response. It stays the
		/// same when there are no responses or the last one has none. Entries from all responses
		/// are mapped together, and a response without current data contributes nothing.
		/// </summary>
		protected override async Task<IReadOnlyList<RemoteFolderPermission>> RetrievePermissionsImplementationAsync(CancellationToken ct)
		{
			var permissionSyncToken = _currentSyncToken?.PermissionsSyncToken ?? string.Empty;
			var responses = await _apiHelper.GetFolderPermissionSyncResponseAsync(permissionSyncToken, ct).ConfigureAwait(false);
			var newToken = responses.LastOrDefault()?.NextSyncToken ?? permissionSyncToken;

			_currentSyncToken = new SyncToken(_currentSyncToken?.FoldersSyncToken ?? string.Empty, _currentSyncToken?.DocumentsSyncToken ?? string.Empty, newToken);

			return PermissionsMapper.Map(responses.SelectMany(r => r.Current?.Data ?? Array.Empty<IPermissionResponse>()));
		}

		/// <summary>
		/// Clearing only the permissions token makes ClassifyPermissionsSyncNeed return Refresh on
		/// the next pass. Permissions are then fetched from scratch while folder and document
		/// progress is kept.
		/// </summary>
		protected override void OnPersistFolderPermissionsFailed()
		{
			_currentSyncToken = new SyncToken(_currentSyncToken?.FoldersSyncToken ?? string.Empty, _currentSyncToken?.DocumentsSyncToken ?? string.Empty, string.Empty);
		}

		/// <summary>
		/// Decides whether permissions need fetching now and, if so, retrieves and persists them
		/// through the base class helpers. It does nothing for an unauthenticated user.
		/// </summary>
		private async Task SyncPermissionsFromStatusAsync(ISyncStatuses syncStatuses, string permissionSyncToken, bool statusApiSkipped, CancellationToken ct)
		{
			if (!Authenticator.IsAuthenticated())
			{
				return;
			}

			// A rejected permissions token is cleared both locally and in the stored token, which
			// forces the classification below to Refresh.
			if (syncStatuses.PermissionsStatus?.Error != null)
			{
				Logger.Log(LogType.Warning, Tags.Permissions, Array.Empty<KeyValuePair<string, string>>(), "Permissions sync token was rejected for subscription {SyncFolderId}; re-seeding permissions.", new object[] { SyncFolderId.UniqueId!.Value });
				permissionSyncToken = string.Empty;
				_currentSyncToken = new SyncToken(_currentSyncToken?.FoldersSyncToken ?? string.Empty, _currentSyncToken?.DocumentsSyncToken ?? string.Empty, string.Empty);
			}

			var need = ClassifyPermissionsSyncNeed(permissionSyncToken, statusApiSkipped, syncStatuses.PermissionsStatus, SyncReason);

			if (need == PermissionsSyncNeed.AlreadyCurrent)
			{
				// a '/status' freshness proof validates the token as of now; reset the local clock.
				PermissionsSyncPolicy.RecordPermissionsSynced(DateTime.UtcNow);
				return;
			}

			// None ends here, and Refresh still needs the policy to agree that it is time to sync
			// for this reason.
			if (need != PermissionsSyncNeed.Refresh || !PermissionsSyncPolicy.ShouldSyncPermissions(SyncReason, DateTime.UtcNow))
			{
				return;
			}

			var permissions = await TryRetrieveFolderPermissionsAsync(ct).ConfigureAwait(false);
			await SyncFolderPermissionsFromRetrievalAsync(permissions, ct).ConfigureAwait(false);
		}

		/// <summary>
		/// Rules in order: an empty token always needs Refresh. If the status call was skipped,
		/// only SubscribeResync or UserRequestedReset force Refresh. With no permissions status
		/// nothing is needed, and otherwise the status decides. Example: token "t", status call
		/// made, Update false and an ordinary reason gives AlreadyCurrent; the same with Update
		/// true gives Refresh.
		/// </summary>
		internal static PermissionsSyncNeed ClassifyPermissionsSyncNeed(string permissionSyncToken, bool statusApiSkipped, IPermissionsSyncStatus? permissionsStatus, SubscriptionSyncReason syncReason)
		{
			var strongOrReset = syncReason == SubscriptionSyncReason.SubscribeResync || syncReason == SubscriptionSyncReason.UserRequestedReset;

			if (string.IsNullOrEmpty(permissionSyncToken))
			{
				return PermissionsSyncNeed.Refresh;
			}

			if (statusApiSkipped)
			{
				return strongOrReset ? PermissionsSyncNeed.Refresh : PermissionsSyncNeed.None;
			}

			if (permissionsStatus == null)
			{
				return PermissionsSyncNeed.None;
			}

			// A resync or reset refreshes even when the status reports no change.
			return !strongOrReset && !permissionsStatus.Update
				? PermissionsSyncNeed.AlreadyCurrent
				: PermissionsSyncNeed.Refresh;
		}

		/// <summary>
		/// The status endpoint is only called with both folder and document tokens and an
		/// authenticated user. Otherwise default statuses are built from the given tokens without a
		/// network call.
		/// </summary>
		private async Task<ISyncStatuses> GetSyncStatusesAsync(string? folderSyncToken, string? documentSyncToken, string? permissionSyncToken, CancellationToken cancellationToken)
		{
			var skipSyncStatusApi = string.IsNullOrWhiteSpace(folderSyncToken) || string.IsNullOrWhiteSpace(documentSyncToken) || !Authenticator.IsAuthenticated();

			return skipSyncStatusApi
				? SyncStatuses.CreateDefault(folderSyncToken, documentSyncToken)
				: await _apiHelper.GetSyncStatusesAsync(folderSyncToken, documentSyncToken, permissionSyncToken, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Null results from CreateRemoteFile are dropped, as are files whose names the base class
		/// filters out. Deleted documents become ids built from their URN alone.
		/// </summary>
		private void GetSyncDocumentUpdates(IEnumerable<IDocumentResponse> syncCurrentDocuments, IEnumerable<IDocumentResponse> syncDeletedDocuments, string currentUserId, List<IRemoteFile> currentFiles, List<FileSystemId> deletedFiles)
		{
			var files = syncCurrentDocuments
			   .Select(d => _remoteObjectFactory.CreateRemoteFile(d, _subscriptionRootPath, currentUserId, _subscriptionSlotId.UniqueId!.Value))
			   .WhereNotNull()
			   .Where(f => !IsFilenameFiltered(f.Name));

			currentFiles.AddRange(files);

			var deletedDocumentFiles = syncDeletedDocuments.Select(d => new FileSystemId(new SyncObjectId(d.Urn), string.Empty));

			deletedFiles.AddRange(deletedDocumentFiles);
		}

		private void GetSyncFolderUpdates(IEnumerable<IFolderResponse> syncCurrentFolders, IEnumerable<IFolderResponse> syncDeletedFolders, string currentUserId, List<IRemoteFolder> currentFolders, List<FileSystemId> deletedFolders)
		{
			// Placeholders are only built when some folder changed; deletions alone add no current
			// folders.
			if (syncCurrentFolders.Any())
			{
				// SyncFolderId's unique id is the root that the topmost placeholder ancestors hang
				// under. OfType keeps only RemoteFolder instances, which also drops nulls from the
				// factory.
				var currentSyncFolders = CreatePlaceholderParentFolders(syncCurrentFolders, SyncFolderId.UniqueId!.Value)
					.Select(f => _remoteObjectFactory.CreateRemoteFolder(f, GetParentUrn(f), _subscriptionRootPath, currentUserId, _subscriptionSlotId.UniqueId!.Value, SyncFolderId))
					.OfType<RemoteFolder>();

				currentFolders.AddRange(currentSyncFolders);
			}

			// A URN that appears as both current and deleted is treated as current and not
			// reported deleted.
			var currentFolderUrns = new HashSet<string>(syncCurrentFolders.Select(f => f.Urn), StringComparer.Ordinal);

			var deletedSyncedFolders = syncDeletedFolders
				.Where(f => !currentFolderUrns.Contains(f.Urn))
				.Select(f => new FileSystemId(new SyncObjectId(f.Urn), string.Empty));

			deletedFolders.AddRange(deletedSyncedFolders);
		}

		/// <summary>
		/// Placeholders take the parent worked out from the chain, while received folders use the
		/// parent URN from their own response.
		/// </summary>
		private string GetParentUrn(IFolderResponse folderResponse)
		{
			return !_folderResponseToParentUrn.TryGetValue(folderResponse, out var parentUrn)
				? folderResponse.ParentUrn
				: parentUrn;
		}

		/// <summary>
		/// The folder and document change sets are fetched concurrently, each only when its status
		/// reports an update. A set without an update gets an empty result and no commenced or
		/// completed notifications. The factory receives the tokens that the statuses carry.
		/// </summary>
		private async Task<ISyncUpdates> DownloadSyncUpdatesAsync(ISyncStatuses statuses, CancellationToken cancellationToken)
		{
			var folderStatus = statuses.FolderStatus;
			var folderSyncToken = folderStatus.SyncToken;
			var taskFolderSync = folderStatus.Update ? GetFolderSyncResponsesAsync(folderSyncToken, cancellationToken) : Task.FromResult(Enumerable.Empty<IDataSyncResponse<IFolderResponse>>());

			var documentStatus = statuses.DocumentStatus;
			var documentSyncToken = documentStatus.SyncToken;
			var taskDocSync = documentStatus.Update ? GetDocumentSyncResponsesAsync(documentSyncToken, cancellationToken) : Task.FromResult(Enumerable.Empty<IDataSyncResponse<IDocumentResponse>>());

			// After WhenAll both tasks are complete, so the awaits below only read the results; a
			// failure in either fetch surfaces here.
			await Task.WhenAll(taskFolderSync, taskDocSync).ConfigureAwait(false);

			var folderSyncResponses = await taskFolderSync.ConfigureAwait(false);
			var documentSyncResponses = await taskDocSync.ConfigureAwait(false);

			return _syncUpdateFactory.CreateSyncUpdates(folderSyncResponses, folderSyncToken, documentSyncResponses, documentSyncToken);
		}
	}
}
