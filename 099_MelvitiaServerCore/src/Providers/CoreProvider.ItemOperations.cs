/*
 * Carries out item operations for a provider, mostly by forwarding each call to
 * `_driveDataSource`. Delete, Move and Rename first ask `CoreOperationFilter` whether every item
 * may be changed, refuse the whole request with a tray warning if not, and clear entries from the
 * get-items-by-path cache after the data source acts. Uploads that change an item refresh that
 * cache instead. Downloads run in parallel, each into its own numbered subdirectory of an
 * operation directory obtained from `CreateOperationDirectory`. Start, success and failure
 * analytics are sent only when this provider is the workspace for the destination.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Algorithms.Graphs;
using Autodesk.Common.Logging;
using Autodesk.Extensions.Logging;
using Autodesk.Extensions.OpenTracing;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Server.Core.Configuration;
using Melvitia.Server.Core.Exceptions;
using static Melvitia.Server.Core.Utils.Logging;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;
using Melvitia.Server.Core.WorkspaceMonitor;
using Melvitia.Server.Core.Diagnostics;
using LogType = Autodesk.Common.Logging.LogType;
using Item = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item;
using PropertyDefinition = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertyDefinition;
using ReferencedItem = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ReferencedItem;
using CommandStatus = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus;

namespace Melvitia.Server.Core.Providers
{
	internal sealed partial class CoreProvider : ICoreProvider, IDisposable
	{
		/// <summary>
		/// Explicit interface implementation, so it can only be called through an `ICoreProvider`
		/// reference; `containerOnly` is passed to the data source unchanged.
		/// </summary>
		Item[] ICoreProvider.GetMainProviderChildren(CoreExecutionContext executionContext, Item parentItem, bool containerOnly)
		{
			return _driveDataSource.GetChildren(executionContext, parentItem, containerOnly);
		}

		/// <summary>
		/// Returns null when the data source does. Otherwise each key's Id is paired with a
		/// `CoreItem` built from the value, and `ToArray` builds every `CoreItem` now rather than
		/// when the caller enumerates.
		/// </summary>
		public IEnumerable<KeyValuePair<string, CoreItem>> GetItemsByPermanentIds(CoreExecutionContext executionContext, IEnumerable<string> itemIds)
		{
			var resultItems = _driveDataSource.GetItemsByPermanentIds(executionContext, itemIds);
			if (resultItems == null) return null;
			return resultItems.Select(i => new KeyValuePair<string, CoreItem>(i.Key.Id, CreateCoreItem(i.Value))).ToArray();
		}

		public string GetProviderPermanentId(CoreExecutionContext executionContext)
		{
			return _driveDataSource.GetProviderPermanentId(executionContext);
		}

		public string GetItemPermanentId(CoreExecutionContext executionContext, CoreItem item)
		{
			return _driveDataSource.GetItemPermanentId(executionContext, item);
		}

		public ItemDataResponse GetItemFromData(CoreExecutionContext executionContext, string data)
		{
			return _driveDataSource.GetItemFromData(executionContext, data);
		}

		void ICoreProvider.WorkspaceCreateDummyFiles(CoreExecutionContext executionContext, RelativePath[] paths)
		{
			_driveDataSource.WorkspaceCreateDummyFiles(executionContext, paths);
		}

		void ICoreProvider.WorkspaceOverrideRootPathLength(CoreExecutionContext executionContext, int length)
		{
			_driveDataSource.WorkspaceOverrideRootPathLength(executionContext, length);
		}

		void ICoreProvider.WorkspaceSetJunctionPoint(CoreExecutionContext executionContext, string junctionPoint)
		{
			_driveDataSource.WorkspaceSetJunctionPoint(executionContext, junctionPoint);
		}

		RelativePath ICoreProvider.WorkspaceGetMappedPath(CoreExecutionContext executionContext, RelativePath sourceRelativePath, RelativePath defaultRelativePath, RelativePathToRelativePath[] pathPrefixOverrides)
		{
			return _driveDataSource.WorkspaceGetMappedPath(executionContext, sourceRelativePath, defaultRelativePath, pathPrefixOverrides);
		}

		void ICoreProvider.WorkspaceFixReferences(CoreExecutionContext executionContext, string fileToFix, string finalDestinationPath, string inventorProjectFileFullPath, UpdatedReference[] updatedReferences)
		{
			_driveDataSource.WorkspaceFixReferences(executionContext, fileToFix, finalDestinationPath, inventorProjectFileFullPath, updatedReferences);
		}

		string ICoreProvider.WorkspaceRelativePathToFullPath(CoreExecutionContext executionContext, string relativePath)
		{
			return _driveDataSource.WorkspaceRelativePathToFullPath(executionContext, relativePath);
		}

		/// <summary>
		/// Picks items that exist in the provider but have no workspace copy, are downloadable and
		/// are not folders. Their provider-relative paths are handed to the workspace as
		/// placeholders, so nothing is downloaded here.
		/// </summary>
		private void CreateDummyFiles(CoreExecutionContext executionContext, IEnumerable<CoreItem> coreItems)
		{
			RelativePath[] relativePathsInSource = coreItems
				.Where(i => !i.ProviderItem.IsNull && i.WorkspaceItem.IsNull && i.IsDownloadable && !i.ProviderItem.IsContainer)
				.Select(i => i.ProviderItem.RelativePath)
				.ToArray();

			// Skips the workspace call entirely when no item qualified.
			if (relativePathsInSource.Any())
			{
				this.Workspace.WorkspaceCreateDummyFiles(executionContext, relativePathsInSource);
			}
		}

		/// <summary>
		/// Probes `baseDirectory\N` for N counting up from `startingNumber` and returns the first
		/// path with no directory. The counter is advanced past every probed number through `ref`.
		/// For example, starting at 5 with "5" present and "6" absent, it returns `base\6` and
		/// leaves `startingNumber` at 7. Nothing is created here.
		/// </summary>
		private static string GetFirstNumberedNonExistSubdirectory(string baseDirectory, ref long startingNumber)
		{
			while (startingNumber <= long.MaxValue)
			{
				var number = startingNumber++;
				var name = number.ToString(CultureInfo.InvariantCulture);
				var fullPath = Path.Combine(baseDirectory, name);
				if (!Directory.Exists(fullPath)) return fullPath;
			}

			// This could never happen in practice since it would take thousands of years to create the 
			// required number of folders, but just for safety, handle it as well.
			var guid = Guid.NewGuid();
			return Path.Combine(baseDirectory, guid.ToString("D", CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// `startingNumber` is passed by value, so the caller's counter is not moved. The numbered
		/// directory is created, but the file inside it is not. `Directory.CreateDirectory` does
		/// not fail if the directory already exists.
		/// </summary>
		private static string GetTempFileName(string root, string name, long startingNumber)
		{
			var partialDirectory = GetFirstNumberedNonExistSubdirectory(root, ref startingNumber);
			Directory.CreateDirectory(partialDirectory);
			return Path.Combine(partialDirectory, name);
		}

		public string CreateOperationDirectory()
		{
			// The lock keeps two callers from both finding the same free number before either
			// creates it.
			lock (_createOperationDirectoryLock)
			{
				// The field keeps its value across calls, so each later call starts probing after
				// the last number used, not from the beginning.
				var partialDirectory = GetFirstNumberedNonExistSubdirectory(_workingDirectory, ref _numberForOperationDirectoryCreation);
				Directory.CreateDirectory(partialDirectory);

				return partialDirectory;
			}
		}

		/// <summary>
		/// Downloads every item into `operationWorkingDirectory` and returns a map from item Id
		/// (case-insensitive) to the item, local file and download response. Any failure or
		/// cancellation stops the loop and propagates out of `Parallel.ForEach` as an exception, so
		/// a partial map is never returned.
		/// </summary>
		public ConcurrentDictionary<string, CoreItemAndFile> DownloadItems(CoreExecutionContext executionContext, IEnumerable<Item> itemsToDownload, string operationWorkingDirectory, CoreProgressMonitor progressMonitor)
		{
			var filesAndItemsByItemId = new ConcurrentDictionary<string, CoreItemAndFile>(StringComparer.OrdinalIgnoreCase);
			var opts = new ParallelOptions();

			// At most six items download at the same time.
			const int DefaultMaxDegreeOfParallelism = 6;
			
			opts.MaxDegreeOfParallelism = DefaultMaxDegreeOfParallelism;
			// Cancelling the progress monitor's token stops scheduling further items and makes
			// `Parallel.ForEach` throw `OperationCanceledException`.
			opts.CancellationToken = progressMonitor.CancellationToken;

			// Holds the names of the items currently in flight. An entry is removed only after its
			// item succeeds.
			var currentFiles = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			var totalDownloadTime = 0;
			var totalFilesDownloaded = 0;
			// One session Id per call groups all the per-file log entries of this batch.
			var sessionId = Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture);

			// Shared counter, incremented with `Interlocked`, that gives each item a distinct
			// starting number for its temp subdirectory. The first item starts probing at 1.
			long fileCount = 0;
			var externalAppName = executionContext.ExternalApplication?.ExternalApplicationNameForLogging;

			Parallel.ForEach(itemsToDownload, opts, itemToDownload =>
			{
				currentFiles.TryAdd(itemToDownload.Name, itemToDownload.Name);
				var onSuccessStopwatch = new Stopwatch();
				onSuccessStopwatch.Start();

				var createFFSinglestring =
					new FeatureFlagsForOperations().GenerateFeatureFlagsForDownload(Facilities.FeatureFlags);

				// Analytics events in this loop are sent only when the relationship between this
				// provider and its workspace is `SourceIsWorkspaceForDestination`.
				var sourceIsWorkspace = this != null && Workspace != null && GetProviderRelationship(this, Workspace) == ProviderRelationship.SourceIsWorkspaceForDestination;

				try
				{
					var number = Interlocked.Increment(ref fileCount);

					// Each item gets its own numbered folder, so two items with the same `Name`
					// can be written without overwriting one another.
					var destinationPath = GetTempFileName(operationWorkingDirectory, itemToDownload.Name, number);

					if (sourceIsWorkspace)
					{
						// Reports the start, with the elapsed time measured since the stopwatch
						// began just above.
						Facilities.Analytics?.SendUploadOrDownloadAnalytic(new UploadDownloadAnalyticsDto(
							new AnalyticsDto("FileDownloadStarted", itemToDownload.Name, this.Name,
								createFFSinglestring, externalAppName, onSuccessStopwatch.Elapsed),
							downloadTimeInMs: 0,
							providerItemId: itemToDownload.Id));
					}
					
					var downloadResponse = Download(executionContext, itemToDownload, destinationPath);
					onSuccessStopwatch.Stop();
					// Truncates elapsed milliseconds to `int` for `LogDownloadFile`.
					var downloadTimeInMs = (int)onSuccessStopwatch.ElapsedMilliseconds;

					if (sourceIsWorkspace)
					{
						Facilities.Analytics?.SendUploadOrDownloadAnalytic(new UploadDownloadAnalyticsDto(
							new AnalyticsDto("FileDownloadSuccess", itemToDownload.Name, this.Name, createFFSinglestring,
								externalAppName, onSuccessStopwatch.Elapsed),
							downloadTimeInMs: 0,
							providerItemId: itemToDownload.Id));
					}
					// The `ref` totals let `LogDownloadFile` add this file's time and count to the
					// batch totals.
					LogDownloadFile(this, sessionId, downloadTimeInMs, destinationPath, ref totalDownloadTime,
						ref totalFilesDownloaded);

					// Only successful downloads are recorded. `TryAdd` keeps the first entry if
					// two items share an Id, ignoring case.
					filesAndItemsByItemId.TryAdd(itemToDownload.Id, new CoreItemAndFile(itemToDownload, destinationPath, downloadResponse));
					progressMonitor.StepFinished();
				}
				catch (Exception ex)
				{
					onSuccessStopwatch.Stop();
					if (sourceIsWorkspace)
					{
						Facilities.Analytics?.SendUploadOrDownloadAnalytic(new UploadDownloadAnalyticsDto(
							new AnalyticsDto("FileDownloadFailure", itemToDownload.Name, this.Name, createFFSinglestring,
								externalAppName, onSuccessStopwatch.Elapsed, exception: ex),
							downloadTimeInMs: 0,
							providerItemId: itemToDownload.Id));
					}
					// Logs the item Id and relative path before rethrowing. Bare `throw` keeps the
					// original stack trace and ends the parallel loop.
					var errorLogger = MergeLogger(executionContext);
					errorLogger?.Log(LogType.Error, 
						null,
						new[] { KeyValuePairUtils.CreateStringPair("ItemId", itemToDownload.Id) }, 
						ex, 
						"Unable to download {RelativePath}",
						itemToDownload.RelativePath.Value);
					throw;
				}

				currentFiles.TryRemove(itemToDownload.Name, out _);

				// Checked after each item, so cancellation is noticed between items as well as by
				// the scheduler.
				opts.CancellationToken.ThrowIfCancellationRequested();
			});

			return filesAndItemsByItemId;
		}

		/// <summary>
		/// Rejects a null destination, item list or command context before any work starts. It then
		/// hands the parent window handle and progress style from the command context to a new
		/// `CoreSendToHelper` bound to this provider.
		/// </summary>
		public CoreSendToResult SendToProvider(CoreExecutionContext executionContext, CoreCommandContext commandContext, ICoreProvider commandContextdestinationProvider, IEnumerable<CoreItem> itemsToSend, CoreSendToOptions options)
		{
			if (commandContextdestinationProvider == null)
			{
				throw new ArgumentNullException("commandContextdestinationProvider");
			}
			if (itemsToSend == null)
			{
				throw new ArgumentNullException("itemsToSend");
			}
			if (commandContext == null)
			{
				throw new ArgumentNullException("commandContext");
			}

			var sendToHelper = new CoreSendToHelper(this);

			return sendToHelper.SendToProvider(executionContext, commandContext.ParentHwnd, commandContext.ProgressStyle, commandContextdestinationProvider, itemsToSend, options);
		}

		public CoreCommandResult Delete(CoreExecutionContext executionContext, IEnumerable<Item> itemsToDelete)
		{
			// When this provider is the workspace for another provider, that other provider is the
			// one the filter checks against; otherwise the filter checks against this provider.
			var primaryProvider = this.WorkspaceFor ?? this;
			// A single rejected item refuses the whole delete, so nothing is deleted. `Any` stops
			// at the first rejected item.
			if (itemsToDelete.Any(i => !CoreOperationFilter.ShouldAllowOperation(this.Facilities.PendingTasksManager, this.MelvitiaWorkspaceMonitor, i.RelativePath, i.IsContainer, primaryProvider)))
			{
				// The warning is shown when this is not a workspace, or when the caller supplied a
				// parent window.
				if (this.WorkspaceFor == null || executionContext.ParentWindowHandle != IntPtr.Zero)
				{
					TrayNotifier.ShowBalloon(Resources.UnableToDeleteItems, TrayNotifier.PostType.Warning);
				}

				return new CoreCommandResult { Status = CommandStatus.FailWithMessage };
			}
			var commandResult = _driveDataSource.Delete(executionContext, itemsToDelete);

			// Cache entries are removed only after the data source has acted, and only if this
			// provider uses the cache.
			if (UsesGetItemsByPathCache)
			{
				_driveDataSource.RemoveGetItemsByPathsCache(executionContext, itemsToDelete);
			}
			return CreateCoreCommandResult(commandResult);
		}

		public CoreCommandResult Move(CoreExecutionContext executionContext, IEnumerable<Item> itemsToMove, Item targetLocation)
		{
			var primaryProvider = this.WorkspaceFor ?? this;
			// As with Delete, one rejected item refuses the whole move. Unlike Delete, the warning
			// is always shown and names the target folder.
			if (itemsToMove.Any(i => !CoreOperationFilter.ShouldAllowOperation(this.Facilities.PendingTasksManager, this.MelvitiaWorkspaceMonitor, i.RelativePath, i.IsContainer, primaryProvider)))
			{
				TrayNotifier.ShowBalloon(string.Format(CultureInfo.CurrentCulture, Resources.CoreProvider_FailedToMoveItems, targetLocation.Name), TrayNotifier.PostType.Warning);
				return new CoreCommandResult { Status = CommandStatus.FailWithMessage };
			}

			var commandResult = _driveDataSource.Move(executionContext, itemsToMove, targetLocation);

			if (UsesGetItemsByPathCache)
			{
				_driveDataSource.RemoveGetItemsByPathsCache(executionContext, itemsToMove);
			}

			return CreateCoreCommandResult(commandResult);
		}

		public CoreCommandResult Rename(CoreExecutionContext executionContext, Item itemToRename, string newName, bool allowOpenFileOverride = false)
		{
			var primaryProvider = this.WorkspaceFor ?? this;
			// `allowOpenFileOverride` set to true bypasses the filter's refusal.
			if (!CoreOperationFilter.ShouldAllowOperation(this.Facilities.PendingTasksManager, this.MelvitiaWorkspaceMonitor, itemToRename.RelativePath, itemToRename.IsContainer, primaryProvider) && !allowOpenFileOverride)
			{
				TrayNotifier.ShowBalloon(string.Format(CultureInfo.CurrentCulture, Resources.UnableToRenameItem, itemToRename.Name), TrayNotifier.PostType.Warning);
				return new CoreCommandResult { Status = CommandStatus.FailWithMessage };
			}

			var commandResult = _driveDataSource.Rename(executionContext, itemToRename, newName);
			if (UsesGetItemsByPathCache)
			{
				_driveDataSource.RemoveGetItemsByPathsCache(executionContext, new[] { itemToRename });
			}
			// The renamed items are wrapped for the primary provider. Any that are downloadable
			// files without a workspace copy get placeholder files at their new paths.
			var renamedItems = commandResult.Updated;
			if (renamedItems != null)
			{
				List<CoreItem> coreItems = renamedItems.Select(i => CoreItemFactory.CreateCoreItem(primaryProvider, i)).ToList();
				CreateDummyFiles(executionContext, coreItems);
			}

			return CreateCoreCommandResult(commandResult);
		}

		public AllowedFileOperationResults IsFileOperationAllowed(CoreExecutionContext executionContext,
			IEnumerable<Autodesk.Common.IO.RelativePath> sourceItems, Autodesk.Common.IO.RelativePath targetFolder, FileOperations allowedOperations)
		{
			// The source and target paths here are `Autodesk.Common.IO.RelativePath`, passed
			// straight to the data source.
			return _driveDataSource.IsFileOperationAllowed(executionContext, sourceItems, targetFolder, allowedOperations);
		}

		public CoreItem GetOrCreateFolder(CoreExecutionContext executionContext, string relativePath)
		{
			// Path length is checked before the data source is called.
			ThrowIfPathTooLong(relativePath);

			var response = GetOrCreateFolderInternal(executionContext, relativePath);
			// A null item from the data source becomes a null `CoreItem` for the caller.
			if (!response.IsNull)
			{
				return CreateCoreItem(response);
			}

			return null;
		}

		public Item GetOrCreateFolderInternal(CoreExecutionContext executionContext, string relativePath)
		{
			return _driveDataSource.GetOrCreateFolder(executionContext, relativePath);
		}

		Item ICoreProvider.NewFolder(CoreExecutionContext executionContext, Item parentFolder, string desiredPrefix, RelativePath[] existingItemsWithPrefix)
		{
			return _driveDataSource.NewFolder(executionContext, parentFolder, desiredPrefix, existingItemsWithPrefix);
		}

		public UploadResponse UploadToMainProvider(CoreExecutionContext executionContext, CoreItem container, string path, ExistingItemInformation itemExistence, ReferencedItem[] children, ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties)
		{
			var response = _driveDataSource.UploadToMainProvider(executionContext, container, path, itemExistence, children, circularReferencesToUploadedItem, properties);
			// The cache is refreshed only when the upload changed something, returned a non-null
			// new item, and this provider uses the cache.
			if (response.ItemStatus != UploadedItemStatus.NoChange)
			{
				if (!response.NewItem.IsNull && UsesGetItemsByPathCache)
				{
					_driveDataSource.UpdateGetItemsByPathsCache(executionContext, response.NewItem);
				}
			}
			return response;
		}

		public CoreCommandResult Upload(CoreExecutionContext executionContext, CoreItem container, string path, ReferencedItem[] children, ReferencedItem[] circularReferencesToUploadedItem, KeyValuePair[] properties)
		{
			// Upload flow is handled by `CoreUploader`, which receives this provider as the
			// target.
			return CoreUploader.Upload(executionContext, this, container, path, children, circularReferencesToUploadedItem, properties);
		}

		public DownloadResponse Download(CoreExecutionContext executionContext, CoreItem itemToDownload, string path)
		{
			// Unwraps the provider-side item and uses the internal overload.
			return Download(executionContext, itemToDownload.ProviderItem, path);
		}

		internal DownloadResponse Download(CoreExecutionContext executionContext, Item itemToDownload, string path)
		{
			return _driveDataSource.Download(executionContext, itemToDownload, path);
		}

		public KeyValuePair[] ExecuteMethod(CoreExecutionContext executionContext, string method, KeyValuePair[] parameters)
		{
			return _driveDataSource.ExecuteMethod(executionContext, method, parameters);
		}

		public VersionInformation GetVersionInformation(CoreExecutionContext executionContext, Item item, string localFileName, DateTime createDate, DateTime originalLastModifiedDate, DateTime currentLastModifiedDate, KeyValuePair[] propertiesFromDownload)
		{
			return _driveDataSource.GetVersionInformation(executionContext, item, localFileName, createDate, originalLastModifiedDate, currentLastModifiedDate, propertiesFromDownload);
		}

		public UploadSettings GetUploadSettings(CoreExecutionContext executionContext, long[] fileSizesInNextLevel)
		{
			var uploadSettings = _driveDataSource.GetUploadSettings(executionContext, fileSizesInNextLevel);
			// A data source that allows zero upload threads causes a `ProviderException` carrying
			// the data source's own message for the user.
			if (uploadSettings.NumberOfThreadsToUse == 0)
			{
				throw new ProviderException(uploadSettings.MessageToUserForZeroThreads);
			}
			return uploadSettings;
		}

		public bool IsOfflineDriveDataSource()
		{
			return _driveDataSource.IsOfflineDriveDataSource;
		}

		public bool IsWorkspaceDataSource()
		{
			return _driveDataSource.IsWorkspaceDataSource;
		}

		public OfflineComputedChanges OfflineProviderComputeChangesWhileOffline(CoreExecutionContext executionContext)
		{
			return _driveDataSource.OfflineProviderComputeChangesWhileOffline(executionContext);
		}

		public void UpdateOfflineFilterTime(CoreExecutionContext executionContext, RelativePath itemPath)
		{
			// Valid only for a workspace or a provider that has one; otherwise it throws.
			if (this.WorkspaceFor == null && this.Workspace == null)
			{
				throw new InvalidOperationException("This provider is not a workspace and doesn't have a workspace.");
			}

			// The workspace is updated first, then this provider's data source runs the
			// `UpdateOfflineAvailabilityFilterTime` method with the item's relative path.
			if (this.Workspace != null)
			{
				this.Workspace.UpdateOfflineFilterTime(executionContext, itemPath);
			}

			this.ExecuteMethod(executionContext, "UpdateOfflineAvailabilityFilterTime", new[] { new KeyValuePair("RelativePath", itemPath.Value) });
		}

		GetReferenceResponse ICoreProvider.GetReferences(CoreExecutionContext executionContext, Item[] items, SsoRequirement ssoRequirement)
		{
			return _driveDataSource.GetReferences(executionContext, items, ssoRequirement);
		}

		public GetPropertyResponse GetPropertiesForItemsInternal(CoreExecutionContext executionContext, Item[] items, Identifier[] propertyDefinitionIds, GetPropertySettings settings)
		{
			return _driveDataSource.GetPropertiesForItems(executionContext, items, propertyDefinitionIds, settings);
		}

		public IEnumerable<PropertyDefinition> GetAvailableProperties(CoreExecutionContext executionContext, IPropertyHelper propertyHelper)
		{
			// Each of these property queries delegates to `CorePropertyHelper` with this
			// provider's configuration instance.
			return CorePropertyHelper.GetAvailableProperties(executionContext, _configurationInstance, this, propertyHelper);
		}

		public IEnumerable<PropertyDefinition> GetDefaultActiveProperties(CoreExecutionContext executionContext, IPropertyHelper propertyHelper)
		{
			return CorePropertyHelper.GetDefaultActiveProperties(executionContext, _configurationInstance, this, propertyHelper);
		}

		public IEnumerable<PropertyDefinition> GetTooltipProperties(CoreExecutionContext executionContext, IPropertyHelper propertyHelper)
		{
			return CorePropertyHelper.GetTooltipProperties(executionContext, _configurationInstance, this, propertyHelper);
		}

		public IEnumerable<PropertyDefinition> GetDetailsPanelProperties(CoreExecutionContext executionContext, IPropertyHelper propertyHelper)
		{
			return CorePropertyHelper.GetDetailsPanelProperties(executionContext, _configurationInstance, this, propertyHelper);
		}

		internal Dictionary<string, PropertyDefinition> GetPropertyDefinitionsDictionary(CoreExecutionContext executionContext, IPropertyHelper propertyHelper)
		{
			var allPropertyDefinitions = GetProperties(executionContext, propertyHelper);
			// A null result yields an empty dictionary, so callers never receive null.
			if (allPropertyDefinitions == null) return new Dictionary<string, PropertyDefinition>(StringComparer.OrdinalIgnoreCase);

			// Keys ignore case, so two definitions whose Ids differ only in case make
			// `ToDictionary` throw `ArgumentException`.
			return allPropertyDefinitions.ToDictionary(prop => prop.Id, StringComparer.OrdinalIgnoreCase);
		}
	}}
