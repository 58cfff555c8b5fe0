/*
 * These CoreProvider members answer property, command, translation, lock, thumbnail and
 * local-state requests. Most work is handed to _driveDataSource, and the paired Workspace provider
 * is consulted where one exists. Bridges are chosen through SelectBridge, which caches one
 * selection per (Workspace, operation) pair in _selectedBridgeForWorkspace; GetLocalState and
 * IsLocalStateCached rely on that cache. Path-length checks join the workspace root with a
 * relative path and compare the result with MaxPathLength, then report failures by balloon and
 * log. ExecuteCommand and CreateEmptyFolders run their work on a Task and block the caller until
 * it finishes or is cancelled.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Common.Windows;
using Autodesk.Common.Windows.Extensions;
using Autodesk.Common.Windows.Win32;
using Melvitia.Server.Core.Configuration;
using Melvitia.Server.Core.Exceptions;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Service;
using Melvitia.Server.Core.Service.DesktopConnectorService;
using Melvitia.Server.Core.Service.ShellIntegration;
using Melvitia.Server.Core.Utils;
using static Melvitia.Server.Core.Utils.Logging;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.Exceptions;
using PropertyDefinition = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.PropertyDefinition;
using static Melvitia.Server.Core.Utils.TaskUtilities;
using static Melvitia.Server.Core.Service.CoreItemCache;
using ILogger = Autodesk.Common.Logging.ILogger;
using LogType = Autodesk.Common.Logging.LogType;
using IIcon = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IIcon;
using Item = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item;

namespace Melvitia.Server.Core.Providers
{
    internal sealed partial class CoreProvider : ICoreProvider, IDisposable
    {
        #region IPropertyDataSource Methods

        public GetPropertyResponse GetPropertiesForItems(CoreExecutionContext executionContext, IEnumerable<CoreItem> coreItems, Identifier[] propertyDefinitionIds, GetPropertySettings settings, IPropertyHelper propertyHelper)
        {
            // A new CorePropertyHelper is built on every call from this provider, its Workspace
            // and the caller's helper, so no property state carries over between calls.
            var helper = new CorePropertyHelper(this, Workspace, propertyHelper);
            return helper.GetPropertiesForItems(executionContext, coreItems, propertyDefinitionIds, settings);
        }

        /// <summary>
        /// The definitions come from this provider's configuration instance and are copied into a
        /// new array on each call.
        /// </summary>
        public PropertyDefinition[] GetProperties(CoreExecutionContext executionContext, IPropertyHelper propertyHelper) => CorePropertyHelper.GetAvailableProperties(executionContext, _configurationInstance, this, propertyHelper).ToArray();

        #endregion

        #region ICommandDataSource Methods

        public Command[] GetCommands(CoreExecutionContext executionContext, CoreCommandContext context,
            IEnumerable<Command> existingCommands)
        {
            // The command helper is created per call and only holds a reference to this provider.
            var commands = new CoreProviderCommands(this);
            return commands.GetCommands(executionContext, context, existingCommands);
        }

        Command[] ICoreProvider.GetCommandsInternal(CoreExecutionContext executionContext, CommandContext context, IEnumerable<Command> currentCommands)
        {
            // Unlike GetCommands, this explicit interface member skips CoreProviderCommands and
            // passes the plain CommandContext straight to the drive data source.
            return _driveDataSource.GetCommands(executionContext, context, currentCommands);
        }

        /// <summary>
        /// A workaround is that <see cref="CoreProviderCommands.ExecuteCommand"/>
        /// would be run in a separate thread to delay the
        /// <see cref="System.OperationCanceledException"/> being thrown (first at
        /// <c>CancellationToken.ThrowIfCancellationRequested</c>
        /// instead of eagarly at <c>Task.Factory.StartNew(..)</c>).
        /// </summary>
        public CoreCommandResult ExecuteCommand(CoreExecutionContext executionContext, string commandId, CoreCommandContext context)
        {
            var commandHelper = new CoreProviderCommands(this);
            // The task is built unstarted so that Start can be called inside the using block; the
            // lambda captures commandHelper and the caller's arguments.
            using (var executeTask = new Task<CoreCommandResult>(() =>
                commandHelper.ExecuteCommand(executionContext, commandId, context)))
            {
                // Start queues the work on the default scheduler while the calling thread waits
                // below.
                executeTask.Start();
                try
                {
                    // GetAwaiter().GetResult() rethrows the task's own exception instead of
                    // wrapping it in an AggregateException, which is why
                    // OperationCanceledException can be caught directly.
                    return executeTask.GetAwaiter().GetResult();
                }
                catch (OperationCanceledException)
                {
                    try
                    {
                        return executeTask.GetAwaiter().GetResult();
                    }
                    catch (OperationCanceledException)
                    {
                        // A cancelled command ends as a null result rather than an exception, so
                        // callers must handle null.
                        return null;
                    }
                }
            }
        }

        public Command[] GetRootNodeCommands(CoreExecutionContext executionContext, CoreCommandContext context,
            IEnumerable<Command> existingCommands)
        {
            var commands = new CoreProviderCommands(this);
            // Only existingCommands is passed on; executionContext and context are not used for
            // root-node commands.
            return commands.GetRootNodeCommands(existingCommands);
        }

        #endregion

        private static void AllowForegroundStealing()
        {
            // Calls the Win32 AllowSetForegroundWindow with the any-process value, so any process
            // may bring its window to the foreground.
            NativeMethods.Windows.AllowSetForegroundWindow(WindowsConstants.SpecialProcessId.ASFW_ANY);
        }


        public void Shutdown(CoreExecutionContext executionContext, bool sessionEnding = false)
        {
            // The flag is set before the early return, so it is raised even when the session is
            // ending.
            IsShuttingDown = true;

            if (sessionEnding)
            {
                // When the session is ending, nothing else runs: the drive is not reset, the data
                // source is not shut down and Process is left alone.
                return;
            }

            // Drive handles and cached folders are released before the data source shuts down.
            BounceOutOfDrive();

            // The merged logger may be null, so both catch blocks log through ?. and never throw.
            ILogger mergedLogger = MergeLogger(executionContext);
            try
            {
                _driveDataSource.Shutdown(executionContext);
            }
            catch (RemotingException remotingException)
            {
                mergedLogger?.Log(LogType.Debug, null, null, remotingException, "Remoting exception shutting down {ProviderName}", Name);
            }
            catch (ProviderException providerException)
            {
                mergedLogger?.Log(LogType.Debug, null, null, providerException, "Provider exception shutting down {ProviderName}", Name);
            }
            finally
            {
                // Runs even when data-source shutdown throws. Remoting and provider exceptions are
                // logged and swallowed, but any other exception type still propagates after this
                // step; Process may be null.
                Process?.Shutdown();
            }
        }

        #region IDataTransferDataSource Methods

        public TranslationResponse TranslateItem(CoreExecutionContext executionContext, CoreItem item, string translationType, string outputPath, IEnumerable<KeyValuePair> customParameters)
        {
            return _driveDataSource.TranslateItem(executionContext, item, translationType, outputPath, customParameters);
        }

        #endregion

        #region Private Methods

        private CoreItem CreateCoreItem(Item item)
        {
            // The factory ties the new CoreItem to this provider.
            return CoreItemFactory.CreateCoreItem(this, item);
        }

        private CoreCommandResult CreateCoreCommandResult(CommandResult result)
        {
            return new CoreCommandResult(this, result);
        }

        public void BounceOutOfDrive()
        {
            // Resets the drive mount entry for this provider's Id before its cached folders are
            // dropped.
            Facilities.DriveMounter.Reset(Id);
            // GetAllFolders may return null, in which case the loop is skipped.
            var folders = GetAllFolders(Id);

            // Ensure all handles to this provider has been cleared out of memory.
            if (folders != null)
            {
                foreach (var vFolder in folders)
                {
                    // Each folder is removed from the core item cache while its pidls are kept.
                    RemoveCoreItemButRetainPidls(new MelvitiaId(vFolder));
                }
            }
        }

        public static ProviderRelationship GetProviderRelationship(ICoreProvider sourceProvider, ICoreProvider destinationProvider)
        {
            // Stays unrelated unless one of the two workspace links below matches.
            var relationship = ProviderRelationship.SourceAndDestinationAreUnrelated;

            // Either link counts: source names destination as WorkspaceFor, or destination names
            // source as its Workspace. This branch is tested first and wins if both directions
            // match. Only the Workspace and WorkspaceFor properties are null-checked, so both
            // providers must be non-null.
            if ((sourceProvider.WorkspaceFor != null && sourceProvider.WorkspaceFor.Id.Equals(destinationProvider.Id)) || (destinationProvider.Workspace != null && destinationProvider.Workspace.Id.Equals(sourceProvider.Id)))
            {
                relationship = ProviderRelationship.SourceIsWorkspaceForDestination;
            }
            else if ((destinationProvider.WorkspaceFor != null && destinationProvider.WorkspaceFor.Id.Equals(sourceProvider.Id)) || (sourceProvider.Workspace != null && sourceProvider.Workspace.Id.Equals(destinationProvider.Id)))
            {
                // The mirror test. For example, if source.Workspace.Id equals destination.Id, the
                // result is DestinationIsWorkspaceForSource.
                relationship = ProviderRelationship.DestinationIsWorkspaceForSource;
            }

            return relationship;
        }

        /// <summary>
        /// Gets whether the <paramref name="destinationProvider"/> is the workspace for the <paramref name="sourceProvider"/>.
        /// </summary>
        /// <param name="sourceProvider">The source ICoreProvider.</param>
        /// <param name="destinationProvider">The destination ICoreProvider.</param>
        /// <returns>true if the <paramref name="destinationProvider"/> is the workspace for the <paramref name="sourceProvider"/>, false otherwise.</returns>
        public static bool IsDestinationWorkspaceForSourceProvider(ICoreProvider sourceProvider, ICoreProvider destinationProvider)
        {
            // Same check as the second half of the DestinationIsWorkspaceForSource test in
            // GetProviderRelationship; destination.WorkspaceFor is not consulted.
            return sourceProvider.Workspace != null && sourceProvider.Workspace.Id.Equals(destinationProvider.Id);
        }

        /// <summary>
        /// Gets whether the <paramref name="sourceProvider"/> is the workspace for the <paramref name="destinationProvider"/>.
        /// </summary>
        /// <param name="sourceProvider">The source ICoreProvider.</param>
        /// <param name="destinationProvider">The destination ICoreProvider.</param>
        /// <returns>true if the <paramref name="sourceProvider"/> is the workspace for the <paramref name="destinationProvider"/>, false otherwise.</returns>
        public static bool IsUploadFromWorkspace(ICoreProvider sourceProvider, ICoreProvider destinationProvider)
        {
            // Same check as the first half of the SourceIsWorkspaceForDestination test;
            // destination.Workspace is not consulted.
            return sourceProvider.WorkspaceFor != null && sourceProvider.WorkspaceFor.Id.Equals(destinationProvider.Id);
        }

        public SelectedBridgeWithProviderInformation SelectBridge(CoreExecutionContext executionContext, ICoreProvider destination, BridgeOperation bridgeOperation)
        {
            if (destination == null)
            {
                // A null destination returns null and adds nothing to the cache.
                return null;
            }

            // The key is this provider's Workspace and the operation, not the destination
            // argument. Once a key is stored, later calls with a different destination get the
            // same selection back.
            var tuple = Tuple.Create(Workspace, bridgeOperation);

            // The factory runs only when the key has no entry yet. The stored result is then
            // reused, even when a later call passes a different executionContext.
            return _selectedBridgeForWorkspace.GetOrAdd(tuple, (_) => BridgeSelector.SelectBridge(executionContext.ToHostViewsContext(), this, destination, bridgeOperation));
        }
        #endregion
        #region Helper Methods
        public CoreThumbnail GetThumbnail(CoreExecutionContext executionContext, CoreItem item, uint maximumSizeInPixels)
        {
            if (item.IsPathTooLong)
            {
                // Too-long paths get a thumbnail with no content, and neither provider is asked.
                return new CoreThumbnail(null);
            }

            // Starts from the provider and switches to the workspace only in the cases below.
            bool useProviderForThumbnails = true;
            bool hasWorkspaceProvider = Workspace != null;

            if (item.ProviderItem.IsNull && hasWorkspaceProvider)
            {
                // With no cloud-side item but a workspace present, the workspace copy is the only
                // source.
                useProviderForThumbnails = false;
            }
            else if (item.WorkspaceItem.IsNull)
            {
                // No workspace copy exists, so the provider is used.
                useProviderForThumbnails = true;
            }
            else if (hasWorkspaceProvider)
            {
                // Both copies exist: the provider is used only when its copy is strictly newer.
                // For example, equal modification times select the workspace.
                useProviderForThumbnails = item.ProviderItem.LastModifiedTime > item.WorkspaceItem.LastModifiedTime;
            }

            if (!useProviderForThumbnails)
            {
                // The workspace item is wrapped as a CoreItem of the Workspace provider before
                // that provider is asked for its thumbnail.
                CoreItem workspaceItem = CoreItemFactory.CreateCoreItem(Workspace, item.WorkspaceItem);
                CoreThumbnail workspaceThumbnail = Workspace.GetThumbnail(executionContext, workspaceItem, maximumSizeInPixels);
                if (workspaceThumbnail.Bytes != null)
                {
                    // A workspace thumbnail is used only when it has bytes; otherwise control
                    // falls through to the drive data source.
                    return workspaceThumbnail;
                }
            }

            // Last resort for every path that did not return a workspace thumbnail.
            return new CoreThumbnail(_driveDataSource.GetThumbnail(executionContext, item, maximumSizeInPixels));
        }

        public IDictionary<RelativePath, RelativePath> GetOverridePathPrefixForRelatedData(
                CoreExecutionContext executionContext, IEnumerable<RelativePath> itemPaths)
        {
            // Checked in order: null paths, then null context, then an empty sequence, so a call
            // with both values null reports itemPaths.
            if (itemPaths == null)
            {
                throw new ArgumentNullException("itemPaths");
            }

            if (executionContext == null)
            {
                throw new ArgumentNullException("executionContext");
            }

            if (!itemPaths.Any())
            {
                throw new ArgumentOutOfRangeException("itemPaths", "Item paths should not be empty.");
            }

            // This Select is deferred. It is enumerated once by the drive data source and again by
            // ToDictionary, creating fresh RelativePath copies each time, so the caller's objects
            // are never handed out.
            IEnumerable<RelativePath> itemPathsCopy = itemPaths.Select(i => new RelativePath(i.Value));

            // The returned pairs hold plain strings that are turned back into RelativePath keys
            // below.
            KeyValuePair[] driveOverrides = _driveDataSource.GetOverridePathPrefixForRelatedData(executionContext, itemPathsCopy);

            // Every requested path starts mapped to an empty RelativePath, which is the default
            // when the drive gives no override.
            Dictionary<RelativePath, RelativePath> overridePaths =
                    itemPathsCopy.ToDictionary(x => new RelativePath(x.Value), x => new RelativePath(""));

            if (driveOverrides != null) //if the provider returned null, we will just use the default for all
            {
                foreach (var pair in driveOverrides)
                {
                    // The indexer assignment replaces a default, and it also adds any key the
                    // drive returns that was not requested. For example, the input a/b.txt with
                    // the override pair (a/b.txt, x) yields a/b.txt mapped to x.
                    overridePaths[new RelativePath(pair.Key)] = new RelativePath(pair.Value);
                }
            }

            return overridePaths;
        }

        /// <summary>
        /// Finds the property definition and gets the display name from the system name.
        /// </summary>
        /// <remarks>
        /// If the provider does not allow mapping to display name, returns system name.
        /// </remarks>
        /// <param name="executionContext"> Execution context</param>
        /// <param name="systemName"> System name (unique)</param>
        /// <returns></returns>
        public string GetPropertyDisplayNameFromSystemName(CoreExecutionContext executionContext, string systemName)
        {
            // Passed straight to the drive data source, which decides whether to map the name.
            return _driveDataSource.GetPropertyDisplayNameFromSystemName(executionContext, systemName);
        }

        private static Icon GetIcon(IIcon icon)
        {
            Icon providerIcon = null;
            // Embedded bytes take priority; the icon's File is used only when Content is null or
            // empty.
            if (icon.Content != null && icon.Content.Length > 0)
            {
                providerIcon = icon.Content.ToSmallestIcon();
            }
            else
            {
                providerIcon = icon.File.ToIcon();
            }

            return providerIcon;
        }

        /// <summary>
        /// Try to cleanup the icon cache directory
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This catch general is only for cleaning up")]
        private void CleanupDirectories()
        {
            // Deletes the icon cache directory recursively. Any failure, such as a file still in
            // use, is swallowed, so Dispose and the finalizer never throw from here.
            try
            {
                if (Directory.Exists(_iconCacheDirectory))
                {
                    Directory.Delete(_iconCacheDirectory, true);
                }
            }
            catch
            {
                //Best effort attempt to clean up
            }
        }

        /// <summary>
        /// Read from the configuration instance on each access.
        /// </summary>
        public bool Visible => _configurationInstance.Visible;

        public void Dispose()
        {
            // Deletes the icon cache directory when the provider is disposed.
            CleanupDirectories();

            // Prevents the finalizer from repeating the cleanup after Dispose has run.
            GC.SuppressFinalize(this);
        }

        ~CoreProvider()
        {
            // Used only when Dispose was never called.
            CleanupDirectories();
        }

        private static void LogDownloadFile(CoreProvider provider, string sessionId, int downloadTime, string downloadFileName, ref int totalDownloadTime, ref int totalFilesDownloaded)
        {
            // Only log downloads 
            if (provider.WorkspaceFor == null && provider.Workspace != null)
            {
                // A size of -1 and an empty extension are the values reported when the file cannot
                // be read.
                long fileSize = -1;
                string extension = string.Empty;

                try
                {
                    var fileInfo = new FileInfo(downloadFileName);
                    fileSize = fileInfo.Length;
                    extension = fileInfo.Extension ?? string.Empty;
                }
                catch
                {
                }

                // The logger is optional; when it is null, the totals below are still updated.
                AdpLogger?.DownloadSessionFile(sessionId, downloadTime, fileSize, extension);

                // The totals are passed by reference and can be updated by concurrent downloads,
                // so Interlocked keeps the additions atomic.
                Interlocked.Add(ref totalDownloadTime, downloadTime);
                Interlocked.Increment(ref totalFilesDownloaded);
            }
        }

        private static void PostOutsideTheConeMessage()
        {
            // The int.MaxValue timeout keeps the balloon up; "Related data" is placed into the
            // resource format string.
            TrayNotifier.ShowBalloon(String.Format(CultureInfo.CurrentCulture, Properties.Resources.OutsideTheConeMessageFormatString, "Related data"), TrayNotifier.PostType.Information, int.MaxValue);
        }

        // This cmd will be run in a local workspace.
        public CoreCommandResult CreateEmptyFolders(CoreExecutionContext coreExecutionContext, IEnumerable<string> relativePathOfEmptyFoldersToCopy)
        {
            // The progress monitor supplies the step count, the cancellation token and job
            // reporting for the task below.
            CoreProgressMonitor progressMonitor = new CoreProgressMonitor(coreExecutionContext, Facilities.JobReporter);
            // Task will actually do the copy
            var task = new Task<CoreCommandResult>(cancellationToken =>
            {
                // The lambda parameter is not read; cancellation is checked through
                // progressMonitor.CancellationToken instead.
                var commandResult = new CoreCommandResult();
                var createdFolders = new List<CoreItem>();
                // Count() enumerates the input once here, and the foreach below enumerates it
                // again.
                progressMonitor.SetNumberOfSteps(relativePathOfEmptyFoldersToCopy.Count());

                foreach (var workspaceFolder in relativePathOfEmptyFoldersToCopy)
                {
                    // The workspace provider is looked up again for each folder.
                    var workspaceProvider = GetWorkspaceProvider(this);

                    // The option keys ignore case, and WriteCFile is set only in the cloned
                    // context given to the workspace call.
                    var copyOptions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                    {
                        { "WriteCFile", Boolean.TrueString }
                    };
                    // Each folder gets its own clone, so the option never reaches
                    // coreExecutionContext, which the drive call uses unchanged.
                    var providerExecutionContext = coreExecutionContext.Clone(copyOptions);

                    // Add empty folder to workspace.
                    workspaceProvider.GetOrCreateFolder(providerExecutionContext, workspaceFolder);

                   
                        // Add the empty folder to provider.
                        var item = _driveDataSource.GetOrCreateFolder(coreExecutionContext, workspaceFolder);

                        // Update the local cache for the provider.
                        var coreItem = CreateCoreItem(item);
                        // Collected for the command result so callers receive the created
                        // CoreItems.
                        createdFolders.Add(coreItem);
                    // The step is counted before cancellation is checked, so progress reflects the
                    // folder just made.
                    progressMonitor.StepFinished();
                    // Cancellation is checked only after a folder exists in both places, so
                    // folders created before a cancel remain.
                    progressMonitor.CancellationToken.ThrowIfCancellationRequested();
                }

                commandResult.Created = createdFolders.AsEnumerable();
                return commandResult;
            }, progressMonitor.CancellationToken);

            // Let the progress monitor handle the disposal of itself
            progressMonitor.StartJob(task, this, Properties.Resources.PendingTaskAddEmptyFoldersTaskName);
            // The job is registered with the progress monitor before the task starts running.
            task.Start();
            // The monitor is disposed once the task completes, whatever the outcome.
            DisposeObjectOnTaskCompletion(task, progressMonitor);

            // A FailWithMessage result is handed to the wait helper as its fallback.
            CoreCommandResult result = new CoreCommandResult(CommandStatus.FailWithMessage);
            return WaitForTaskCompletionOrCancellation(task, progressMonitor, result);
        }

        public LockResponse LockFile(CoreExecutionContext executionContext, CoreItem item)
        {
            // A non-null response means the cloud item is missing, and the data source is never
            // called.
            LockResponse? response = LockUnlockCheckIfProviderItemExists(item, Properties.Resources.LockCloudItemDoesntExist);
            if (response != null)
            {
                return response.Value;
            }

            return _driveDataSource.LockFile(executionContext, item.ProviderItem);
        }

        public LockResponse UnlockFile(CoreExecutionContext executionContext, CoreItem item)
        {
            // Same existence check as LockFile, with the unlock message.
            LockResponse? response = LockUnlockCheckIfProviderItemExists(item, Properties.Resources.UnlockCloudItemDoesntExist);
            if (response != null)
            {
                return response.Value;
            }

            return _driveDataSource.UnlockFile(executionContext, item.ProviderItem);
        }

        private static LockResponse? LockUnlockCheckIfProviderItemExists(CoreItem item, string errorFormatMessage)
        {
            // Null means "go ahead": the cloud item exists.
            if (!item.ProviderItem.IsNull)
            {
                return null;
            }
            string name = item.Name;
            // The item's Name fills the resource format string, and the failure carries the
            // CoreItem's Id.
            string message = String.Format(CultureInfo.CurrentCulture, errorFormatMessage, name);
            return new LockResponse(item.Id, LockResult.Failure, message);
        }

        public IEnumerable<LockStatus> GetLockStatus(CoreExecutionContext executionContext, IEnumerable<CoreItem> items)
        {
            // Items are keyed by Id with an invariant-culture comparer; duplicate Ids make
            // ToDictionary throw ArgumentException.
            Dictionary<string, CoreItem> providerItemIdToCoreItem = items
                .ToDictionary(i => i.Id, StringComparer.InvariantCulture);

            // items is enumerated a second time here, so it must yield the same items both times.
            Item[] providerItems = items.Select(x => x.ProviderItem).ToArray();
            // Each returned status is matched back by ItemId. An ItemId that is not a CoreItem Id
            // throws KeyNotFoundException, so provider item ids must equal CoreItem ids.
            LockStatus[] result =
                _driveDataSource.GetLockStatus(executionContext, providerItems).Status
                    .Select(pls =>
                        new LockStatus(pls, providerItemIdToCoreItem[pls.ItemId]))
                    .ToArray();

            return result;
        }

        public IEnumerable<CoreItemLocalState> GetLocalState(CoreExecutionContext executionContext, IEnumerable<CoreItem> items)
        {
            var result = new List<CoreItemLocalState>();
            // As in IsLocalStateCached, a provider with no workspace or no matching bridge yields
            // no local states.
            var selectedBridge = SelectBridge(executionContext, Workspace, BridgeOperation.GetLocalState);
            if (selectedBridge == null)
            {
                return result;
            }
            // One bridge call is made per item, pairing its cloud item with its workspace item.
            foreach (var item in items)
            {
                LocalState localState = selectedBridge.Bridge.GetLocalState(executionContext.ToHostViewsContext(), selectedBridge.SourceBridgeProvider, item.ProviderItem, selectedBridge.DestinationBridgeProvider, item.WorkspaceItem);

                result.Add(new CoreItemLocalState(item, localState));
            }

            return result;
        }

        /// <summary>
        /// Returns true if the provided RelativePath is too long.
        /// </summary>
        /// <param name="relativePath">The relative path to check.</param>
        /// <returns>True if the path is too long.</returns>
        internal bool IsRelativePathTooLong(RelativePath relativePath)
        {
            // With no workspace provider, the full path is null and the check reports false.
            string fullPath = GetFullPathInWorkspaceFromRelativePath(relativePath.Value);
            return fullPath != null && IsPathTooLong(fullPath);
        }

        internal static bool IsPathTooLong(string path)
        {
            // Strictly longer: a path of exactly MaxPathLength characters passes.
            return path.Length > MaxPathLength;
        }

        internal static void ShowPathTooLongMessageAndLogPaths(ILogger logger, IEnumerable<string> pathTooLongFullPaths)
        {
            // The error balloon is paired with a Debug-level log of every path.
            ShowPathToLongMessageAndLogHelper(ResourceUtil.GetPathTooLongMessage(), TrayNotifier.PostType.Error,
                    OperationFailedPathTooLongLogFormatMessage, logger, LogType.Debug, pathTooLongFullPaths);
        }

        /// <summary>
        /// Displays and logs the files that were not downloaded due to being too long. This log and message is usually used when
        /// a command is executed across multiple files.
        /// </summary>
        /// <param name="logger"> logger to log to</param>
        /// <param name="pathTooLongFullPaths"> full paths to the files that were part of the command that were not downloaded</param>
        internal static void ShowPathTooLongMessageDuringDownloadAndLogForPathsTooLong(ILogger logger, IEnumerable<string> pathTooLongFullPaths)
        {
            var balloonMessage = ResourceUtil.GetPathTooLongDuringDownloadMessage();
            var logFormatMessage = "Some files could not be downloaded to the workspace due to the following paths being too long:\n {Filenames}";
            // Unlike ShowPathTooLongMessageAndLogPaths, this shows a Warning balloon and logs at
            // Trace level.
            ShowPathToLongMessageAndLogHelper(balloonMessage, TrayNotifier.PostType.Warning, logFormatMessage, logger, LogType.Trace, pathTooLongFullPaths);
        }

        private static void ShowPathToLongMessageAndLogHelper(string balloonMessage, TrayNotifier.PostType postType, string logFormatMessage, ILogger logger, LogType logType, IEnumerable<string> pathTooLongFullPaths)
        {
            // Show balloon message with no timeout
            TrayNotifier.ShowBalloon(balloonMessage, postType, int.MaxValue);
            // The balloon is shown even when logging is skipped because the logger is null or the
            // list is empty.
            LogPathTooLongHelper(logFormatMessage, logger, logType, pathTooLongFullPaths);
        }

        private static void LogPathTooLongHelper(string logFormatMessage, ILogger logger, LogType logType, IEnumerable<string> pathTooLongFullPaths)
        {
            // Logging is optional here; without a logger, the method does nothing.
            if (logger == null)
            {
                return;
            }

            if (pathTooLongFullPaths != null && pathTooLongFullPaths.Any())
            {
                // All paths go into one log entry, one per line. For example, two paths give a
                // two-line Filenames value.
                string joinedFileNames = string.Join(Environment.NewLine, pathTooLongFullPaths);
                logger.Log(logType, Tags.EventLog, null, logFormatMessage, joinedFileNames);
            }
        }

        /// <summary>
        /// Returns the full path of the root folder of the workspace provider.
        /// </summary>
        private string GetWorkspaceProviderRootPath()
        {
            // Null when there is no workspace provider or it has no Root; the root item's Id is
            // used as the path.
            return GetWorkspaceProvider(this)?.Root?.Id;
        }

        /// <summary>
        /// Throws an exception if the path that the <paramref name="item"/> relative path would result in a path longer
        /// than <see cref="MaxPathLength"/>. The <paramref name="item"/> is expected to be a top-level directory.
        /// </summary>
        /// <param name="item"> the item to check </param>
        public void ThrowIfPathTooLong(CoreItem item)
        {
            // The RelativePath is turned into its string form through an explicit cast.
            string relativePathValue = (string)item.RelativePath;
            ThrowIfPathTooLong(relativePathValue);
        }

        private void ThrowIfPathTooLong(string relativePath)
        {
            // Only a workspace provider checks length; any other provider returns at once.
            if (!IsWorkspace)
            {
                return;
            }

            string fullPathInWorkspace = GetFullPathInWorkspaceFromRelativePath(relativePath);

            if (fullPathInWorkspace == null)
            {
                // No workspace root means there is no local path to measure.
                return;
            }

            if (!IsPathTooLong(fullPathInWorkspace))
            {
                return;
            }

            string[] pathTooLongFullPaths = { fullPathInWorkspace };
            // The path is logged before the exception so the failing path is recorded even if the
            // caller swallows the exception.
            LogPathTooLongHelper(OperationFailedPathTooLongLogFormatMessage, Logger, LogType.Debug, pathTooLongFullPaths);

            // ExpectedException carries the user-facing too-long message.
            throw new ExpectedException(ResourceUtil.GetPathTooLongMessage(), nameof(CoreProvider), null, "The operation would result in a path that is too long");
        }

        /// <summary>
        /// Find the workspace provider and returns the full path of the file.
        /// </summary>
        /// <param name="relativePath">The relativePath of the item inside the file system.</param>
        /// <returns>The full path to the file. Null if the workspace provider doesn't exist (aka null)</returns>
        public string GetFullPathInWorkspaceFromRelativePath(string relativePath)
        {
            string workspaceRootPath = GetWorkspaceProviderRootPath();
            if (workspaceRootPath == null)
            {
                return null;
            }
            // Path.Combine returns relativePath unchanged when it is already rooted, so the
            // workspace root is used only for relative input.
            return Path.Combine(workspaceRootPath, relativePath);
        }

        /// <summary>
        /// Returns the full path of the item in the workspace.
        /// </summary>
        /// <param name="item">The path to the file.</param>
        /// <returns>The full path to the file. Null if the workspace provider doesn't exist.</returns>
        public string GetFullPathInWorkspace(CoreItem item)
        {
            var relativePath = (string)item.RelativePath;
            return GetFullPathInWorkspaceFromRelativePath(relativePath);
        }

        /// <summary>
        /// Stale items are deleted from the workspace provider if there are any on startup.
        /// This is meant to be called on a separate thread to not block startup flow.
        /// </summary>
        internal static void DeleteItemsFromWorkspace(ICoreProvider coreProvider, IEnumerable<Item> itemsToDelete, ILogger logger)
        {
            try
            {
                // A new context with a null argument is used, independent of any caller.
                var context = new CoreExecutionContext(null);
                // Any exception here, including a null Workspace, is caught below.
                coreProvider.Workspace.Delete(context, itemsToDelete);
            }
            // We want to catch every exception and silently fail.
            // Stale items on workspace are not a big deal and we should not cause users any burden.
            catch (Exception ex)
            {
                // Failures are logged at Debug level with the list of item paths and are not
                // rethrown.
                logger?.Log(LogType.Debug, null, new[] { KeyValuePairUtils.CreateStringPair("ItemPaths", CoreItemExtensionMethods.ToPathList(itemsToDelete)) }, ex, "Unable to cleanup stale items from workspace: {RelativePath}", CoreItemExtensionMethods.CoreItemsTopic(itemsToDelete));
            }
        }

        public bool IsLocalStateCached(CoreExecutionContext executionContext, CoreItem coreItem)
        {
            // No bridge for this Workspace and operation means the state cannot be cached.
            var selectedBridge = SelectBridge(executionContext, Workspace, BridgeOperation.GetLocalState);
            if (selectedBridge == null)
            {
                return false;
            }

            LocalState localState = selectedBridge.Bridge.GetLocalState(executionContext.ToHostViewsContext(),
                selectedBridge.SourceBridgeProvider, coreItem.ProviderItem,
                selectedBridge.DestinationBridgeProvider, coreItem.WorkspaceItem);
            // Only the Cached state counts; every other LocalState gives false.
            return localState == LocalState.Cached;
        }

        #endregion

        /// <summary>
        /// Static, so this counter is shared by every CoreProvider instance.
        /// </summary>
        private static long _numberForOperationDirectoryCreation = 0;
        /// <summary>
        /// Static lock object, shared across all instances like the counter above.
        /// </summary>
        private static object _createOperationDirectoryLock = new Object();

        internal static partial class BridgeSelector
        {
            private static BridgeProviderInformation CreateBridgeProviderInformation(ICoreProvider provider)
            {
                // Bridge information is built from the provider's add-in name, add-in version and
                // capabilities.
                return new BridgeProviderInformation(provider.AddInName, provider.AddInVersion, provider.Capabilities);
            }
        }

    }
}
