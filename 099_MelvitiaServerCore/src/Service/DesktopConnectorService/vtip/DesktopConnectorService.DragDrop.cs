/*
 * Handles drag-and-drop onto data-source folders, exporting items to a folder the user picks,
 * removing a mounted drive, and a legacy lookup that asks each data source to recognise dropped
 * data. A drop starts in DropFilesOnContainerInternal, which runs the work as a task under a
 * progress monitor. DropFilesOnContainerWithNotifications makes sure the target folder exists.
 * DropFilesOnContainerUsingClipboard then picks a route from what the clipboard holds: private
 * data leads to a move or copy, while public file paths and virtual file descriptors lead to an
 * upload from Explorer. Export goes either to another workspace provider or to a temporary disk
 * provider built around a plain folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.ShellIntegration;
using Melvitia.Server.Core.WorkspaceMonitor;
using File = System.IO.File;
using LogType = Autodesk.Common.Logging.LogType;
using RelativePath = Autodesk.Common.IO.RelativePath;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    internal sealed partial class DesktopConnectorService : IDesktopConnectorServiceInternal, IDesktopConnectorService
    {
        /// <summary>
        /// Asks each configured data source that has a loaded provider, in order, to recognise the
        /// external data. It returns the first source that reports Supported with a non-empty item
        /// id, or the first that reports Incompatible. If no source answers that way, the data
        /// source part is null and the status is Supported with Item.Null when any source reported
        /// Supported but gave no item id, otherwise NotSupported.
        /// </summary>
        private KeyValuePair<ItemDataResponse, DataSourceInstance> GetItemFromDataLegacy(ExecutionContext executionContext, ExternalDataObject externalDataObject)
        {
            var dataSourceConfigurations = GetDataSources(executionContext);
            CoreExecutionContext context = executionContext.ToCoreExecutionContext(_facilities.ProcessManager);
            bool allItemsWereNull = false;

            foreach (var dataSourceConfig in dataSourceConfigurations)
            {
                // Configured sources whose provider is not loaded are skipped rather than treated
                // as failures.
                ICoreProvider provider = m_dataSourceManager.ProviderByIdOrNull(dataSourceConfig.Id);
                if (provider == null)
                {
                    continue;
                }

                // An exception from one provider is logged and the loop moves on to the next
                // source, so one faulty provider does not block the others.
                try
                {
                    ItemDataResponse itemDataResponse = provider.GetItemFromData(context, externalDataObject.Data);

                    if (itemDataResponse.DataFormat == DataFormatStatus.Supported)
                    {
                        // Records that some provider accepted the format but returned an empty
                        // item, so the final fallback reports Supported instead of NotSupported.
                        allItemsWereNull = true;

                        if (string.IsNullOrEmpty(itemDataResponse.Item.Id) == false)
                        {
                            return new KeyValuePair<ItemDataResponse, DataSourceInstance>(itemDataResponse, dataSourceConfig);
                        }
                        // else continue so other data sources can try to process the data
                    }
                    else if (itemDataResponse.DataFormat == DataFormatStatus.Incompatible)
                    {
                        // Incompatible ends the search at once, so sources later in the list are
                        // never asked.
                        return new KeyValuePair<ItemDataResponse, DataSourceInstance>(itemDataResponse, dataSourceConfig);
                    }
                }
                catch (Exception exc)
                {
                    _logger?.Log(LogType.Error, null, null, exc, "Unexpected error executing GetItemFromData for {ConnectorName}", new object[] { dataSourceConfig.Name });
                }
            }

            // Example: source A answers Supported with an empty id and source B answers
            // NotSupported; the result is (Supported, Item.Null) with a null data source.
            return new KeyValuePair<ItemDataResponse, DataSourceInstance>(new ItemDataResponse(allItemsWereNull ? DataFormatStatus.Supported : DataFormatStatus.NotSupported, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item.Null), null);
        }

        /// <summary>
        /// Convenience overload that posts the message as Information.
        /// </summary>
        private static void DisplayMessage(string message, string title = null)
        {
            DisplayMessage(message, TrayNotifier.PostType.Information, title);
        }

        /// <summary>
        /// Shows a tray balloon and writes the same text to the log. The post type sets the log
        /// level: Error and Warning map to their own levels, and any other type is logged as
        /// Information.
        /// </summary>
        private static void DisplayMessage(string message, TrayNotifier.PostType postType, string title = null)
        {
            TrayNotifier.ShowBalloon(message, postType, title);
            LogType logLevel = LogType.Information;
            if (postType == TrayNotifier.PostType.Error)
            {
                logLevel = LogType.Error;
            }
            else if (postType == TrayNotifier.PostType.Warning)
            {
                logLevel = LogType.Warning;
            }

            // The shared logger may be null, in which case nothing is logged; the two tags label
            // the entry's category.
            Utils.Logging.Logger?.Log(logLevel, new[] { "DesktopConnectorServices", "EventLog" }, null, message);
        }

        /// <summary>
        /// Asks the provider to remove its drive contents. Unless the user cancelled, it then
        /// dismounts the drive, deletes its registration and refreshes all drives. The local
        /// workspace directory is deleted only when removal fully succeeded. An empty result is
        /// returned in every case, so callers never see a failure from here.
        /// </summary>
        internal CoreCommandResult RemoveDrive(ExecutionContext executionContext, ICoreProvider provider)
        {
            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus status = provider.RemoveDriveFilesAndFolders(executionContext.ToCoreExecutionContext(_facilities.ProcessManager));
            if (status != Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus.Cancelled)
            {
                // The workspace root is read before the drive is dismounted and deleted, so the
                // path is known for the cleanup that follows.
                string workspacePath = (provider.Workspace != null ? provider.Workspace.Root.Id : string.Empty);

                // Both async calls are blocked on in order, so the drive is dismounted before its
                // registration is deleted.
                DriveMounter.DismountDriveAsync(provider.Id, provider.VirtualFileSystemType, false).WaitSynchronously();
                m_dataSourceManager.DeleteDriveAsync(provider).WaitSynchronously();

                if (string.IsNullOrEmpty(workspacePath) == false
                    && status == Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandStatus.Success)
                {
                    // The stored root may contain environment variables, so it is expanded before
                    // the directory and its read-only files are removed.
                    Autodesk.Common.IO.Directory.DeleteDirectoryWithReadOnlyFiles(Environment.ExpandEnvironmentVariables(workspacePath), true, false, Utils.Logging.Logger);
                }

                DriveMounter.RefreshAllDrives();
            }

            // never throw the delete
            return new CoreCommandResult();
        }

        /// <summary>
        /// Interactive export. It asks the user for a target folder and returns null if none was
        /// chosen. When the folder lies inside a provider workspace, it checks that the target can
        /// accept new items, and for the same provider it applies drag-drop copy rules first. It
        /// then hands off to the overload that does the transfer, with no progress monitor.
        /// </summary>
        internal CoreCommandResult ExportFiles(CoreExecutionContext executionContext, ICoreProvider provider, IEnumerable<CoreItem> items, CoreCommandContext hostCommandContext)
        {
            string folder = provider.InteractiveHandler.SelectFolder(executionContext.ParentWindowHandle, true);
            if (string.IsNullOrEmpty(folder) == false)
            {
                // A null result means the folder is outside every workspace; validation is skipped
                // and the overload uses a temporary disk provider.
                Tuple<ICoreProvider, RelativePath> destinationProviderAndRelativePath = m_dataSourceManager.ProviderAndRelativePathByFullPathToWorkspaceItem(folder);

                if (destinationProviderAndRelativePath != null)
                {
                    IDictionary<String, CoreItem> destinationItems = destinationProviderAndRelativePath.Item1.GetItemsByPaths(
                        executionContext,
                        new[] { destinationProviderAndRelativePath.Item2.Value });
                    // If the destination lookup fails, export is abandoned with a null result.
                    if (destinationItems == null)
                    {
                        return null;
                    }

                    // The read-only check applies only when exactly one item came back for the one
                    // requested path.
                    if (destinationItems.Count == 1
                        && destinationItems.First().Value.CanCreate == false)
                    {
                        string message = Resources.CannotExportToReadonlyFolder;
                        // Returns an empty result rather than null after telling the user, so the
                        // caller treats the export as handled.
                        provider.InteractiveHandler.ShowMessage(executionContext.ParentWindowHandle, Resources.ExportErrorDialogCaption, message, false, IconOption.Error);  // Must show the message here, since SendToProvider won't see this error

                        return new CoreCommandResult();
                    }

                    // Exporting into another workspace of the same provider is checked like a drop
                    // within that provider.
                    if (destinationProviderAndRelativePath.Item1 == provider)
                    {
                        // In the event that the destination is another workpace in the same provider, reorder the validations:
                        // - First do a more stringent validation as if the favorites was a regular data source.
                        // - only allow in place export if the validation passed the basic tests
                        var privateData = new ClipboardPrivateData
                        {
                            Files = items.Select(i => new ClipboardPrivateDataFile
                            {
                                CanMove = false,
                                IsContainer = i.IsContainer,
                                IsDownloadable = i.IsDownloadable,
                                RelativePath = i.RelativePath
                            }).ToList(),
                            DataSourceId = provider.Id
                        };

                        string errorMessageForBlockedOperation;
                        DropEffect operation = GetOperationForDragDropWithinProvider(
                            executionContext,
                            provider,
                            destinationItems.Values.First(),
                            DropEffect.Copy,
                            privateData,
                            out errorMessageForBlockedOperation);
                        // Any result other than Copy blocks the export; the provider's denial
                        // reason is shown if it gave one.
                        if (operation != DropEffect.Copy)
                        {
                            if (!string.IsNullOrEmpty(errorMessageForBlockedOperation))
                            {
                                provider.InteractiveHandler.ShowMessage(executionContext.ParentWindowHandle, Resources.ExportErrorDialogCaption, errorMessageForBlockedOperation, false, IconOption.Error);
                            }

                            return new CoreCommandResult();
                        }
                    }
                }

                return ExportFiles(executionContext, provider, items, hostCommandContext, folder, null);
            }
            return null;
        }

        /// <summary>
        /// Transfers items to destinationFolder. If the folder lies in a provider workspace, the
        /// items are sent to that provider; a different provider must support upload. Otherwise a
        /// temporary disk provider rooted at the folder receives them and is shut down afterwards.
        /// An empty folder returns null, and so does a workspace lookup that yields no provider.
        /// </summary>
        internal CoreCommandResult ExportFiles(CoreExecutionContext executionContext, ICoreProvider provider, IEnumerable<CoreItem> items, CoreCommandContext hostCommandContext, string destinationFolder, CoreProvider.CoreProgressMonitor progressMonitor)
        {
            var folder = destinationFolder;
            if (string.IsNullOrEmpty(folder) == false)
            {
                Tuple<ICoreProvider, RelativePath> destinationProviderAndRelativePath = m_dataSourceManager.ProviderAndRelativePathByFullPathToWorkspaceItem(folder);

                // Example: items "A/x.txt" and "A/y.txt" share parent "A", which becomes the
                // source mount point; items from "A" and "B" give two parents, so no common parent
                // is set.
                var directories = items.Select(i => new RelativePath(i.RelativePath).GetParentFolder()).Distinct().ToArray();
                RelativePath commonRelativeParent = directories.Count() == 1 ? directories[0] : null;

                if (destinationProviderAndRelativePath != null)
                {
                    var destinationProvider = destinationProviderAndRelativePath.Item1;

                    if (destinationProvider != null)
                    {
                        if (destinationProvider != provider)
                        {
                            // Only a different provider is checked for upload support; sending
                            // within the same provider skips this check.
                            if (destinationProvider.Capabilities.Upload == false)
                            {
                                var message = string.Format(CultureInfo.CurrentCulture, Resources.ExportErrorUploadNotSupported, destinationProvider.Name);
                                provider.InteractiveHandler.ShowMessage(executionContext.ParentWindowHandle, Resources.ExportErrorDialogCaption, message, false, IconOption.Error);

                                // The failure returns a result holding the source provider and a
                                // default CommandResult, after the error has been shown.
                                return new CoreCommandResult(provider, default(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.CommandResult));
                            }
                        }

                        // The destination folder's own item becomes the root that sent items are
                        // mapped under.
                        var items2 = destinationProvider.GetItemsByPaths(executionContext, new[] { destinationProviderAndRelativePath.Item2.Value });

                        var options = new CoreSendToOptions();
                        options.Mappings.DestinationRootFolder = items2.First().Value;
                        options.Mappings.SourceVirtualMountPoint = commonRelativeParent;
                        options.Mappings.DestinationWorkspaceProvider = destinationProvider.Workspace;
                        options.ChainedProgressMonitor = progressMonitor;
                        // Only the workspace route asks for overwrite checks and chains the
                        // caller's progress monitor.
                        options.WillCheckForOverwrites = true;
                        options.BubbleGatheringReferencesErrors = true;

                        return provider.SendToProvider(executionContext, hostCommandContext, destinationProvider, items, options);
                    }
                }
                else
                {
                    // The temporary provider wraps the plain folder so the same SendToProvider
                    // path can write into it; the using block disposes it after the finally block
                    // shuts it down.
                    using (ICoreProvider tempProvider = m_dataSourceManager.CreateTemporaryDiskProvider(
                        executionContext,
                        destinationFolder,
                        provider.Id,
                        new RelativePath("")))
                    {
                        try
                        {
                            var options = new CoreSendToOptions();
                            options.Mappings.DestinationRootFolder = null;
                            options.Mappings.SourceVirtualMountPoint = commonRelativeParent;
                            options.Mappings.DestinationWorkspaceProvider = tempProvider;
                            options.BubbleGatheringReferencesErrors = true;

                            var result = provider.SendToProvider(executionContext, hostCommandContext, tempProvider, items, options);

                            // Only the status of the send is kept; the returned result has empty
                            // item lists.
                            return new CoreSendToResult(new CoreItem[] { }, new CoreItem[] { }, new CoreItem[] { }, new CoreItem[] { }, result.Status, false);
                        }
                        finally
                        {
                            tempProvider.Shutdown(executionContext, false);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves the container item and its provider, then builds the drop as an unstarted task
        /// tied to the monitor's cancellation token. The job is registered with the monitor before
        /// the task starts, and the caller is blocked until the task completes or is cancelled. The
        /// monitor is disposed once the wait returns.
        /// </summary>
        private CommandResult DropFilesOnContainerInternal(CoreExecutionContext executionContext, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId container)
        {
            CoreItem containerCoreItem = CoreItemFromIdOrThrow(executionContext, container, nameof(DropFilesOnContainerInternal));
            ICoreProvider destinationProvider = m_dataSourceManager.ProviderById(containerCoreItem.DataSourceId);

            using (CoreProvider.CoreProgressMonitor progressMonitor = new CoreProvider.CoreProgressMonitor(executionContext, destinationProvider.Facilities.JobReporter))
            {
                var task = new Task<CommandResult>(
                    (state) =>
                    {
                        return DropFilesOnContainerWithNotifications(
                            executionContext,
                            allowedDropEffect,
                            clipboardData,
                            destinationProvider,
                            new Tuple<ItemId, CoreItem>(container, containerCoreItem),
                            progressMonitor);
                    },
                    progressMonitor.CancellationToken);

                // The job header names the single dropped item when there is one (see
                // GetProgressHeaderForDropOperation).
                string header = GetProgressHeaderForDropOperation(clipboardData);
                progressMonitor.StartJob(
                    task,
                    destinationProvider,
                    header,
                    false,
                    true,
                    null,
                    null);

                // The task starts only after StartJob has registered it, so the monitor tracks it
                // from its first step.
                task.Start();

                return Utils.TaskUtilities.WaitForTaskCompletionOrCancellation(
                    task,
                    progressMonitor,
                    null);
            }
        }

        /// <summary>
        /// Picks the progress header. When private data is present, a single entry gives its folder
        /// or file name. When there is no private data, a single public path gives its file name.
        /// In every other case, including private data with several files, the generic
        /// multiple-files header is kept. Example: one private file "Docs/plan.dwg" gives
        /// "plan.dwg".
        /// </summary>
        private static string GetProgressHeaderForDropOperation(ClipboardDataObject clipboardData)
        {
            // default message
            string header = Resources.MultipleFilesProgressDialogHeader;

            // attempt to extract particulars from the drag and drop  
            ClipboardPrivateData privateData = ClipboardPrivateData.Deserialize(clipboardData.PrivateData);
            if (privateData != null)
            {
                if (privateData.Files != null
                    && privateData.Files.Count == 1)
                {
                    if (privateData.Files[0].IsContainer)
                    {
                        header = new DirectoryInfo(privateData.Files[0].RelativePath).Name;
                    }
                    else
                    {
                        header = Path.GetFileName(privateData.Files[0].RelativePath);
                    }
                }
            }
            else if (clipboardData.PublicFilePaths != null
                && clipboardData.PublicFilePaths.Count() == 1)
            {
                header = new FileInfo(clipboardData.PublicFilePaths[0]).Name;
            }

            return header;
        }

        /// <summary>
        /// Makes sure the target folder exists, performs the drop, and sends change notifications
        /// unless a shell notifier was set up.
        /// </summary>
        private CommandResult DropFilesOnContainerWithNotifications(CoreExecutionContext executionContext, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ICoreProvider destinationProvider, Tuple<ItemId, CoreItem> destinationContainer, CoreProvider.CoreProgressMonitor progressMonitor)
        {
            // reload latest version of this server item
            CoreItem serverItem = destinationContainer.Item2;
            // A container with a null provider item is created in the provider first and then
            // reloaded from the cache.
            if (serverItem.ProviderItem.IsNull)
            {
                // create new dir in provider workspace if required so that it gets notified (on drive provider, items with Null providers items are not notified)
                destinationProvider.GetOrCreateFolder(executionContext, serverItem.RelativePath);

                serverItem = ReloadItemInCache(executionContext, serverItem);
            }

            // If the container cannot be reloaded, the drop fails and a full reload is requested.
            if (serverItem == null)
            {
                return new CommandResult()
                {
                    Status = CommandStatus.Failure,
                    IsFullReloadRequired = true
                };
            }

            CommandResult result;
            IShellNotifier shellNotifier;

            if (destinationProvider.Workspace != null)
            {
                // We can't use the folder until its mirrored in the workspace (without getting an error), so we force it by saying this is a WriteCFile operation. 

                Dictionary<string, string> extraSettings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // The WriteCFile flag is carried only by this separate context, built with no
                // window handle and an empty id, so the caller's context is not changed.
                extraSettings["WriteCFile"] = bool.TrueString;
                CoreExecutionContext localContext = new CoreExecutionContext(IntPtr.Zero, Guid.Empty, new CoreExecutionContext.ExternalApplicationInfo(), extraSettings);

                destinationProvider.Workspace.GetOrCreateFolder(localContext, serverItem.RelativePath);
            }

            result = DropFilesOnContainerUsingClipboard(
                 executionContext,
                 allowedDropEffect,
                 clipboardData,
                 destinationProvider,
                 serverItem,
                 progressMonitor,
                 out shellNotifier);

            // A null result from the drop, for example when the clipboard held nothing usable,
            // becomes an empty CommandResult so notification and callers always get an object.
            if (result == null)
            {
                result = new CommandResult();
            }

            // Notify the host that something has changed, unless the provider indicated that it would do its own notifications. In addition, send notifications
            // for the workspace (if any) and also report any errors/conflicts that have been detected.
            if (shellNotifier == null)
            {
                SendNotificationsFromCommandResults(result, serverItem, destinationProvider);
            }

            return result;
        }

        /// <summary>
        /// Routes by clipboard content in a fixed priority: private data, then public file paths,
        /// then virtual file descriptors. It returns null when none is present. Only the file-path
        /// and descriptor routes can set the shell notifier; the private-data route leaves it null.
        /// </summary>
        private CommandResult DropFilesOnContainerUsingClipboard(CoreExecutionContext executionContext, DropEffect allowedDropEffect, ClipboardDataObject clipboardData
            , ICoreProvider destinationProvider, CoreItem destinationContainerCoreItem, CoreProvider.CoreProgressMonitor progressMonitor, out IShellNotifier outShellNotifier)
        {
            outShellNotifier = null;

            ClipboardPrivateData privateData = ClipboardPrivateData.Deserialize(clipboardData.PrivateData);
            if (privateData != null)
            {
                return DropFilesOnContainerUsingClipboardPrivateData(privateData, executionContext, allowedDropEffect, destinationProvider, destinationContainerCoreItem, progressMonitor);
            }

            // Missing public paths are treated as an empty list so the next format can be tried.
            var filePaths = clipboardData.PublicFilePaths ?? Enumerable.Empty<string>();
            if (filePaths.Any())
            {
                return DropFilesOnContainerUsingClipboardFilePaths(filePaths, executionContext, destinationProvider, destinationContainerCoreItem, progressMonitor, out outShellNotifier);
            }

            var descriptors = clipboardData.FileDescriptors;
            if (descriptors.Any())
            {
                return DropFilesOnContainerUsingClipboardFileDescriptors(descriptors, executionContext, destinationProvider, destinationContainerCoreItem, progressMonitor, out outShellNotifier);
            }

            return null;
        }

        /// <summary>
        /// Handles a drop of items from one of the data sources. Moves or copies are worked out
        /// within the provider only when the clipboard's data source is the target provider; data
        /// from any other source is always copied. Move and Copy go to their own helpers, and None
        /// yields null. The denial message is not used on this path.
        /// </summary>
        private CommandResult DropFilesOnContainerUsingClipboardPrivateData(
            ClipboardPrivateData privateData,
            CoreExecutionContext executionContext,
            DropEffect allowedDropEffect,
            ICoreProvider destinationProvider,
            CoreItem destinationContainerCoreItem,
            CoreProvider.CoreProgressMonitor progressMonitor)
        {
            var relativeSourcePaths = new List<RelativePath>();
            relativeSourcePaths.AddRange(privateData.Files.Select(i => new RelativePath(i.RelativePath)));
            var relativeSourcePathsReadOnly = new ReadOnlyCollection<RelativePath>(relativeSourcePaths);

            DropEffect operation;
            if (AreAllDropItemsFromTargetProvider(destinationProvider, privateData))
            {
                string errorMessageForBlockedOperation;
                operation = GetOperationForDragDropWithinProvider(executionContext, destinationProvider, destinationContainerCoreItem, allowedDropEffect, privateData, out errorMessageForBlockedOperation);
            }
            else
            {
                operation = DropEffect.Copy;
            }

            if (operation == DropEffect.Move)
            {
                return MoveItemsWithinProvider(executionContext, destinationProvider, relativeSourcePathsReadOnly, destinationContainerCoreItem, progressMonitor);
            }
            else if (operation == DropEffect.Copy)
            {
                // Copies are read from the provider named in the private data, which can be the
                // target provider itself.
                var sourceProvider = GetProviderById(privateData.DataSourceId);
                return CopyPrimaryDownloadableFilesToAnotherProvider(executionContext, sourceProvider, destinationProvider, relativeSourcePathsReadOnly, destinationContainerCoreItem, progressMonitor);
            }

            return null;
        }

        /// <summary>
        /// Uploads files dropped from Explorer. A ShellNotifier for the destination's primary
        /// provider is created and returned, so DropFilesOnContainerWithNotifications skips its own
        /// notifications.
        /// </summary>
        private CommandResult DropFilesOnContainerUsingClipboardFilePaths(
            IEnumerable<string> filePaths,
            CoreExecutionContext executionContext,
            ICoreProvider destinationProvider,
            CoreItem destinationContainerCoreItem,
            CoreProvider.CoreProgressMonitor progressMonitor,
            out IShellNotifier outShellNotifier)
        {
            // Prepare to notify the shell that things have changed, and tell the provider to not do any notifications.
            outShellNotifier = new ShellNotifier(this, CoreProvider.GetPrimaryProvider(destinationProvider));

            var publicFilePaths = filePaths.ToArray();
            return AddFilesToMelvitiaFromExplorer(executionContext, publicFilePaths, destinationProvider, destinationContainerCoreItem, progressMonitor, outShellNotifier);
        }

        /// <summary>
        /// Turns virtual files into real files in a per-process temporary directory, then uploads
        /// them as ordinary file paths. Descriptors without a source path are skipped. If nothing
        /// was staged, it returns null and the notifier stays null. The temporary directory is
        /// disposed only after the upload returns.
        /// </summary>
        private CommandResult DropFilesOnContainerUsingClipboardFileDescriptors(IEnumerable<ClipboardDataObjectFileDescriptor> fileDescriptors, CoreExecutionContext executionContext, ICoreProvider destinationProvider, CoreItem destinationContainerCoreItem, CoreProvider.CoreProgressMonitor progressMonitor, out IShellNotifier outShellNotifier)
        {
            outShellNotifier = null;

            var temporaryDirectoryPath = Utils.ConfigurationSettings.GetProcessBasedTemporaryWorkingDirectory();
            using (TempDirectory tempDir = new Autodesk.Common.IO.TempDirectory(null, null, true, temporaryDirectoryPath))
            {
                List<string> tempFilePaths = new List<string>();

                foreach (ClipboardDataObjectFileDescriptor fileDescriptor in fileDescriptors)
                {
                    var sourcePath = fileDescriptor.SourcePath;
                    if (sourcePath != null)
                    {
                        var fileName = fileDescriptor.DestinationFilename;
                        // GetFullPath resolves ".." parts before the containment check. Example:
                        // with a temporary directory C:\T\abc, the name "..\x.txt" resolves to
                        // C:\T\x.txt, which lies outside it and is skipped.
                        var destinationPath = Path.GetFullPath(Path.Combine(tempDir.FullName, fileName));
                        if (IsPathInsideFolder(destinationPath, tempDir.FullName) == false)
                        {
                            continue;
                        }

                        // The file is a virtual file on the clipboard.
                        // In order to download it - the source application expects us to
                        //   download it when we move it to the destination path.
                        File.Move(sourcePath, destinationPath);
                        tempFilePaths.Add(destinationPath);
                    }
                }

                if (tempFilePaths.Any() == false)
                {
                    return null;
                }

                return DropFilesOnContainerUsingClipboardFilePaths(
                    tempFilePaths,
                    executionContext,
                    destinationProvider,
                    destinationContainerCoreItem,
                    progressMonitor,
                    out outShellNotifier);
            }
        }

        /// <summary>
        /// Checks whether fullPath lies strictly under folder. Matching is by prefix, ignoring
        /// case, and a separator is appended to the root first. Because of that separator,
        /// C:\T\abc2\f is not taken as inside C:\T\abc, and the folder path itself without a
        /// trailing separator does not match.
        /// </summary>
        private static bool IsPathInsideFolder(string fullPath, string folder)
        {
            string root = Path.GetFullPath(folder);
            if (root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) == false)
            {
                root += Path.DirectorySeparatorChar;
            }

            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Compares the target provider's id with the single data-source id stored in the private
        /// data; individual file entries are not checked.
        /// </summary>
        internal static bool AreAllDropItemsFromTargetProvider(ICoreProvider targetProvider, ClipboardPrivateData privateData)
        {
            return (targetProvider.Id.Equals(privateData?.DataSourceId));
        }

        /// <summary>
        /// Works out the drop effect for items moved or copied within one provider. Move is
        /// considered only if the allowed effects include it and every item passes
        /// IsValidToMoveWithinProvider. Copy is considered only if allowed and every item is a
        /// downloadable non-container. With neither, it returns None without a message. Otherwise
        /// the provider is asked with the combined flags and its accepted operation decides the
        /// result. If it accepts neither, its denial reason is passed out and the result is None.
        /// </summary>
        internal DropEffect GetOperationForDragDropWithinProvider(CoreExecutionContext context, ICoreProvider destinationProvider, CoreItem destinationContainer, DropEffect allowedDropEffect, ClipboardPrivateData privateData, out string errorMessageForBlockedOperation)
        {
            errorMessageForBlockedOperation = null;

            var moveValidForAllFiles = allowedDropEffect.HasFlag(DropEffect.Move) &&
                IsValidToMoveWithinProvider(destinationProvider, _facilities.PendingTasksManager, _facilities.MelvitiaWorkspaceMonitor, privateData.Files,
                destinationContainer);
            var copyValidForAllFiles = allowedDropEffect.HasFlag(DropEffect.Copy) && IsValidToCopyWithinProvider(privateData.Files);

            if (moveValidForAllFiles == false && copyValidForAllFiles == false)
            {
                return DropEffect.None;
            }

            // Built from zero so that only the operations that passed validation are offered to
            // the provider.
            FileOperations allowedOperations = 0;
            if (copyValidForAllFiles)
            {
                allowedOperations |= FileOperations.Copy;
            }

            if (moveValidForAllFiles)
            {
                allowedOperations |= FileOperations.Move;
            }

            var destination = new RelativePath(destinationContainer.RelativePath);
            var sourcePaths = privateData.Files.Select(f => new RelativePath(f.RelativePath)).ToArray();
            var fileOpResults = destinationProvider.IsFileOperationAllowed(context, sourcePaths, destination, allowedOperations);

            if (fileOpResults.AcceptedOperation == FileOperations.Copy)
            {
                return DropEffect.Copy;
            }
            else if (fileOpResults.AcceptedOperation == FileOperations.Move)
            {
                return DropEffect.Move;
            }

            errorMessageForBlockedOperation = fileOpResults.ReasonForDenial;
            return DropEffect.None;
        }

        /// <summary>
        /// Copy within a provider is allowed only when no item is a container and every item is
        /// downloadable; an empty list passes.
        /// </summary>
        internal static bool IsValidToCopyWithinProvider(IEnumerable<ClipboardPrivateDataFile> itemsToCopy)
        {
            if (itemsToCopy.Any(i => i.IsContainer) == true)
            {
                return false;
            }

            if (itemsToCopy.Any(i => i.IsDownloadable == false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks each item for a move within the provider. An item fails if it is not movable, is
        /// the destination itself, has the destination below it, or already sits directly in the
        /// destination. Example: "A/B" into "A/B/C" fails as an ancestor, and "A/x.txt" into "A"
        /// fails because its parent is already "A". The first failure returns false; if all items
        /// pass, CoreOperationFilter decides from pending tasks and the open-file list.
        /// </summary>
        internal static bool IsValidToMoveWithinProvider(ICoreProvider destinationProvider, IPendingTasksManagerInternal pendingTasksManager, IFileMonitorList fileOpenList, IEnumerable<ClipboardPrivateDataFile> itemsToMove, CoreItem destinationContainer)
        {
            foreach (var item in itemsToMove)
            {
                if (item.CanMove == false)
                {
                    return false;
                }

                var toMove = new RelativePath(item.RelativePath);
                var destination = new RelativePath(destinationContainer.RelativePath);

                if (toMove.Equals(destination))
                {
                    return false;
                }

                if (destination.IsDescendentOf(toMove))
                {
                    return false;
                }

                if (toMove.GetParentFolder().Equals(destination))
                {
                    return false;
                }
            }

            // Each path is paired with its container flag for the final filter check.
            var paths = itemsToMove
                .Select(i => new Tuple<string, bool>(i.RelativePath, i.IsContainer));

            return CoreOperationFilter.ShouldAllowOperation(pendingTasksManager, fileOpenList, paths, destinationProvider);
        }
    }
}
