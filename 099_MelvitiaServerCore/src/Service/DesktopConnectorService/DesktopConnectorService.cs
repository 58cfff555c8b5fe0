/*
 * Routes desktop-connector requests (Inventor project lookup, sync, download, context-menu
 * commands, command execution and drag-and-drop) either to a mounted drive found from the
 * request's item ids or paths, or to the legacy data-source provider and core-item path. Most
 * public methods check their arguments, resolve a drive with GetDriveFromId or the drive selector,
 * and then call a drive overload or a "Legacy" overload of the same name. Several drive overloads
 * only log an API compatibility message and return success or an empty list. Failures go through
 * ExecuteAndHandleExceptions or explicit catch blocks that post the error, may show a tray balloon
 * and rethrow a fault exception, while cancellation returns an empty CommandResult. Legacy sync
 * and download share SyncAndDownloadHelper, which builds a CommandContext and runs a platform
 * command back through the public ExecuteCommand.
 */
using System;
using System.AddIn;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Autodesk.Extensions.OpenTracing;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddIns.Host.Maf;
using Melvitia.Branding;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.Drive;
using Melvitia.Server.Core.Exceptions;
using static Melvitia.Server.Core.Utils.Logging;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.PendingTasks;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service.ShellIntegration;
using Melvitia.Server.Core.WorkspaceMonitor;
using Melvitia.Server.WorkspaceMonitor;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using ExceptionUtils = Autodesk.Common.Exceptions.ExceptionUtils;
using Directory = System.IO.Directory;
using FilePath = Autodesk.Common.IO.FilePath;
using RelativePath = Autodesk.Common.IO.RelativePath;
using FolderPath = Autodesk.Common.IO.FolderPath;

namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    internal sealed partial class DesktopConnectorService : IDesktopConnectorServiceInternal
    {
        /// <summary>
        /// A mounted drive that owns the path answers first. Otherwise the path is mapped to a
        /// provider and relative path. Null is returned when neither route resolves the path, or
        /// when the provider returns a blank project file name.
        /// </summary>
        public FilePath GetInventorProjectFromWorkspacePaths(FilePath path)
        {
            Check.IsNotNull(path, "path");

            return ExecuteAndHandleExceptions(() =>
            {
                var drive = _driveSelector.TryFindDriveByPath(path);
                if (drive != null)
                {
                    return drive.GetInventorProjectFromWorkspacePaths(path);
                }

                // A null tuple means the full path lies under no known provider workspace, so
                // there is no project to look up.
                Tuple<ICoreProvider, RelativePath> providerAndRelativePath = m_dataSourceManager.ProviderAndRelativePathByFullPathToWorkspaceItem(path);
                if (providerAndRelativePath == null)
                {
                    return null;
                }

                ICoreProvider provider = providerAndRelativePath.Item1;
                RelativePath relativePath = providerAndRelativePath.Item2;

                // A fresh CoreExecutionContext is built here because this method receives no
                // caller execution context.
                var coreExecutionContext = new CoreExecutionContext();
                // The only extension passed to the provider is the item's own extension, taken
                // from its relative path.
                string inventorProjectFileFullPath = provider.GetInventorProjectFile(coreExecutionContext, relativePath, new[] { Path.GetExtension(relativePath) }, false);
                // A whitespace-only answer from the provider is treated the same as no project.
                if (!string.IsNullOrWhiteSpace(inventorProjectFileFullPath))
                {
                    return new FilePath(inventorProjectFileFullPath);
                }

                // no Inventor project found for that item
                return null;
            });
        }

        #region SyncOnNextOpen

        /// <summary>
        /// An empty id array returns before the exception handler is entered, so no drive lookup
        /// happens.
        /// </summary>
        public void SyncOnNextOpen(ExecutionContext executionContext, ItemId[] itemsIdsToSync)
        {
            Check.IsNotNull(itemsIdsToSync, nameof(itemsIdsToSync));

            if (!itemsIdsToSync.Any())
            {
                return;
            }

            ExecuteAndHandleExceptions(delegate
            {
                // The drive is resolved from the ids as a whole. When none matches, every id goes
                // through the legacy workspace monitor instead.
                IMountedDrive drive = GetDriveFromId(itemsIdsToSync);
                if (drive != null)
                {
                    SyncOnNextOpen(drive);
                }
                else
                {
                    SyncOnNextOpenLegacy(itemsIdsToSync);
                }
            });
        }

        /// <summary>
        /// Each id is converted to a MelvitiaId. Its DataSourceId selects the provider and its
        /// RelativePath names the file handed to PrepareFileForOpen. Duplicate ids are prepared
        /// once per occurrence.
        /// </summary>
        private void SyncOnNextOpenLegacy(ItemId[] itemsIdsToSync)
        {
            IMelvitiaWorkspaceMonitor monitor = MelvitiaWorkspaceMonitor;

            foreach (ItemId id in itemsIdsToSync)
            {
                var melvitiaId = id.ToMelvitiaId();
                var provider = GetProviderById(melvitiaId.DataSourceId);
                monitor.PrepareFileForOpen(provider, melvitiaId.RelativePath);
            }
        }

        /// <summary>
        /// The drive route does no syncing. It only records that the old API was called against a
        /// drive.
        /// </summary>
        private void SyncOnNextOpen(IMountedDrive drive)
        {
            LogApiCompatibilityMessage(drive, nameof(SyncOnNextOpen));
        }
        #endregion

        /// <summary>
        /// An empty sequence reports Success straight away. Otherwise the drive lookup decides
        /// between the drive route and the legacy command route.
        /// </summary>
        public CommandResult SyncFiles(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            Check.IsNotNull(itemIds, nameof(itemIds));

            if (!itemIds.Any())
            {
                return new CommandResult
                {
                    Status = CommandStatus.Success,
                };
            }

            IMountedDrive drive = GetDriveFromId(itemIds);

            return drive != null
                ? SyncFiles(drive)
                : SyncFilesLegacy(executionContext, itemIds);
        }

        /// <summary>
        /// The legacy sync differs from the legacy download only in its command id "Platform.Sync"
        /// and in clearing the core item cache before the command runs.
        /// </summary>
        private CommandResult SyncFilesLegacy(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            const bool removeItemsFromCoreCache = true;
            const string commandId = "Platform.Sync";

            return SyncAndDownloadHelper(executionContext, itemIds, commandId, removeItemsFromCoreCache);
        }

        /// <summary>
        /// No sync happens on the drive route. The call is logged and reported as Success.
        /// </summary>
        private CommandResult SyncFiles(IMountedDrive drive)
        {
            LogApiCompatibilityMessage(drive, nameof(SyncFiles));
            return new CommandResult
            {
                Status = CommandStatus.Success,
            };
        }

        /// <summary>
        /// This method has the same shape as SyncFiles. When no drive is found, the legacy
        /// "Platform.Download" command runs.
        /// </summary>
        public CommandResult Download(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            Check.IsNotNull(itemIds, "ItemId");

            if (!itemIds.Any())
            {
                return new CommandResult
                {
                    Status = CommandStatus.Success,
                };
            }

            IMountedDrive drive = GetDriveFromId(itemIds);
            return drive == null
                ? DownloadLegacy(executionContext, itemIds)
                : Download(drive);
        }

        /// <summary>
        /// The core item cache is left untouched for downloads, unlike SyncFilesLegacy.
        /// </summary>
        internal CommandResult DownloadLegacy(ExecutionContext executionContext, IEnumerable<ItemId> itemIds)
        {
            const bool removeItemsFromCoreCache = false;
            const string commandId = "Platform.Download";

            return SyncAndDownloadHelper(executionContext, itemIds, commandId, removeItemsFromCoreCache);
        }

        /// <summary>
        /// The drive route only logs the compatibility message and reports Success.
        /// </summary>
        internal CommandResult Download(IMountedDrive drive)
        {
            LogApiCompatibilityMessage(drive, nameof(Download));
            return new CommandResult
            {
                Status = CommandStatus.Success,
            };
        }

        /// <summary>
        /// This repeats the callers' empty check, so an empty sequence returns Success without
        /// building a command.
        /// </summary>
        private CommandResult SyncAndDownloadHelper(ExecutionContext executionContext, IEnumerable<ItemId> itemIds, string commandId, bool removeItemsFromCoreItemCache)
        {
            if (!itemIds.Any())
            {
                return new CommandResult
                {
                    Status = CommandStatus.Success,
                };
            }

            return ExecuteAndHandleExceptions(
                delegate
                {
                    // The context is built from an empty-string container id. ExecuteCommand tests
                    // ContainerId.Data for null or empty to decide whether to resolve the drive
                    // from ItemIds instead. The ids are copied to an array, and progress is shown
                    // application-modal.
                    var context = new CommandContext
                    {
                        AllowGUICommands = true,
                        ContainerId = new ItemId(string.Empty),
                        IsTreeviewRequest = false,
                        ItemIds = itemIds.ToArray(),
                        ProgressStyle = ProgressStyle.ApplicationModal,
                    };

                    if (removeItemsFromCoreItemCache)
                    {
                        // This runs only for sync and before the command executes. Each item's
                        // MelvitiaId is passed to CoreItemCache.RemoveCoreItemButRetainPidls.
                        context.ItemIds.Select(i => i.ToMelvitiaId()).ForEach(CoreItemCache.RemoveCoreItemButRetainPidls);
                    }

                    // The command goes through the public ExecuteCommand, so it gets a second
                    // drive lookup and that method's own catch blocks, nested inside this
                    // ExecuteAndHandleExceptions call.
                    var command = new Command(commandId, string.Empty, null, false);

                    return ExecuteCommand(executionContext, command, context);
                });
        }

        #region GetCommands
        /// <summary>
        /// A null commandContext throws before ExecuteAndHandleExceptions is entered.
        /// </summary>
        public IEnumerable<Command> GetCommands(ExecutionContext executionContext, CommandContext commandContext)
        {
            if (commandContext == null)
            {
                throw new ArgumentNullException(nameof(commandContext));
            }

            return ExecuteAndHandleExceptions(() =>
            {
                // look for the drive using the container Id.  Its possible that the selected items
                // do not belong to the same drive as the container being clicked on.
                ItemId id = commandContext.ContainerId ?? commandContext.ItemIds[0];
                // If ContainerId is null, the first selected id is used. This indexing throws when
                // ItemIds is empty or null.
                IMountedDrive drive = GetDriveFromId(id);
                // The drive route receives only the selected ids. The container id was used just
                // to find the drive.
                return drive != null
                    ? GetCommands(drive, commandContext.ItemIds)
                    : GetCommandsLegacy(executionContext, commandContext);
            });
        }

        /// <summary>
        /// Selected items are grouped by data source. Menus are built only when there are zero or
        /// one groups; two or more groups yield an empty array.
        /// </summary>
        private IEnumerable<Command> GetCommandsLegacy(ExecutionContext executionContext, CommandContext commandContext)
        {
            Dictionary<Guid, List<CoreItem>> dataSourceItemBucket = ConvertIdsIntoItemsBucketedByDataSource(
                executionContext.ToCoreExecutionContext(_facilities.ProcessManager), commandContext.ItemIds);

            // There is some complicated logic in the console host about having shell menu commands
            // and core commands together when there are core items of only one data source.
            // However there is the caviat that an empty collection of core items is still an item
            // collection of one data source according to the logic in the console host. So
            // we have to check the context and items collections to make sure one data source is truly
            // there before rooting the context menu to a specific provider/Core Items.
            // If this is the case where the CommandContext passed in has no CoreItems, then the
            // context item will be the selected item
            if (dataSourceItemBucket.Keys.Count <= 1)
            {
                // set the ContainerItemId
                ItemId containerId = commandContext.ContainerId;
                // The container item may stay null here. It becomes required only when no items
                // are selected.
                CoreItem containerItem = containerId != null ? CoreItemFromId(executionContext, containerId) : null;

                // Zero groups means nothing is selected, so the menu is for the container itself.
                // Its data source is then taken from the container item, and GetNonNullOrThrow
                // throws when that item is missing.
                bool commandsAreForTreeviewContainer = dataSourceItemBucket.Count == 0;
                Guid dataSourceId;
                IEnumerable<CoreItem> selectedItems;
                if (commandsAreForTreeviewContainer)
                {
                    ExceptionUtils.GetNonNullOrThrow(containerItem, nameof(containerItem), "GetCommandsLegacy");
                    dataSourceId = containerItem.DataSourceId;
                    selectedItems = Array.Empty<CoreItem>();
                }
                else
                {
                    // Exactly one group remains here, so its key is the data source and its list
                    // is the selection.
                    KeyValuePair<Guid, List<CoreItem>> idItemKeyValuePair = dataSourceItemBucket.First();
                    dataSourceId = idItemKeyValuePair.Key;
                    selectedItems = idItemKeyValuePair.Value;
                }

                var coreCommandContext = new CoreCommandContext(
                    selectedItems.ToArray(),
                    containerItem,
                    commandContext.ParentWindowHandle,
                    commandContext.WorkspaceRoot,
                    commandContext.AllowGUICommands,
                    false)
                {
                    RetrieveShellCommands = commandContext.RetrieveShellCommands,
                    IsTreeviewRequest = commandContext.IsTreeviewRequest,
                };

                ICoreProvider provider = m_dataSourceManager.ProviderById(dataSourceId);
                // A second conversion of the caller context is made for the provider call. The
                // first was used only for grouping.
                CoreExecutionContext providerContext = executionContext.ToCoreExecutionContext(_facilities.ProcessManager);

                var providerCommands = new List<AddInFramework.DataSourceProviders.HostViews.V1500.Command>();
                // The export command is offered only for a real selection and only when the
                // provider can download.
                if (!commandsAreForTreeviewContainer && provider.Capabilities.Download)
                {
                    // we won't let the shellmenu stand next to the provider export option. Let the provider
                    // deal with it.
                    bool turnOffExportCommandForShellMenus = ItemsArePrimaryDownloadableFilesOnly(selectedItems);
                    // Example: two selected downloadable non-container files make
                    // turnOffExportCommandForShellMenus true, so false is passed in that
                    // constructor position. Any folder in the selection gives the opposite. The
                    // command is placed first in the list seeded to the provider.
                    providerCommands.Insert(0, new AddInFramework.DataSourceProviders.HostViews.V1500.Command(ExportCommandId, Resources.CommandTextExport, null, false, !turnOffExportCommandForShellMenus, false, false, true, AddInFramework.DataSourceProviders.HostViews.V1500.CommandType.ModalBusinessLogic, null));
                }

                // The provider receives the seeded list and returns its own array. A null array
                // becomes an empty sequence.
                AddInFramework.DataSourceProviders.HostViews.V1500.Command[] commands = provider.GetCommands(providerContext, coreCommandContext, providerCommands);

                if (commands == null)
                {
                    return Enumerable.Empty<Command>();
                }

                // Each provider command is mapped to the service Command type and the result is
                // materialized.
                return commands.Select(CoreProviderCommandToWcfCommand).ToList();
            }

            return Array.Empty<Command>();
        }

        /// <summary>
        /// The selected ids are turned into drive paths; the keys of the returned map are passed to
        /// the drive's menu facilitator. The menus that come back are converted into commands.
        /// </summary>
        private static IEnumerable<Command> GetCommands(IMountedDrive drive, IEnumerable<ItemId> selectedItemIds)
        {
            var selectedItemPaths = ConvertIdsToPaths(drive, selectedItemIds).Keys;
            return ConvertMenuOptionsToCommands(drive.MenuFacilitator.GetMenus(selectedItemPaths));
        }


        /// <summary>
        /// Confirm all items are primarily downloadable files.
        /// </summary>
        internal static bool ItemsArePrimaryDownloadableFilesOnly(IEnumerable<CoreItem> items)
        {
            // An empty selection returns false. A selection with any container returns false.
            // Otherwise the result is true only when each item is downloadable. Example: a
            // downloadable file plus a folder gives false. A null sequence throws in Any, unlike
            // the clipboard overload.
            if (items.Any())
            {
                if (!items.Any(i => i.ProviderItem.IsContainer))
                {
                    return items.All(i => i.ProviderItem.IsDownloadable);
                }
            }

            return false;
        }

        /// <summary>
        /// The clipboard overload follows the same rules, except that a null sequence returns
        /// false.
        /// </summary>
        internal static bool ItemsArePrimaryDownloadableFilesOnly(IEnumerable<ClipboardPrivateDataFile> items)
        {
            if (items != null && items.Any())
            {
                if (!items.Any(i => i.IsContainer))
                {
                    return items.All(i => i.IsDownloadable);
                }
            }

            return false;
        }

        /// <summary>
        /// Both arguments are checked before ExecuteAndHandleExceptions. The drive is resolved from
        /// ContainerId only.
        /// </summary>
        public IEnumerable<Command> GetRootNodeCommands(ExecutionContext executionContext, CommandContext commandContext)
        {
            if (executionContext == null)
            {
                throw new ArgumentNullException(nameof(executionContext));
            }
            if (commandContext == null)
            {
                throw new ArgumentNullException(nameof(commandContext));
            }

            return ExecuteAndHandleExceptions(() =>
            {
                IMountedDrive drive = GetDriveFromId(commandContext.ContainerId);
                return drive != null ? GetRootNodeCommands(drive) : GetRootNodeCommandsLegacy(executionContext, commandContext);
            });
        }

        private IEnumerable<Command> GetRootNodeCommandsLegacy(ExecutionContext executionContext, CommandContext commandContext)
        {
            // Root-node menus apply only when nothing is selected. Any selected id gives an empty
            // result.
            if (commandContext.ItemIds != null && commandContext.ItemIds.Any())
            {
                return Array.Empty<Command>();
            }

            // We're getting GetRootNode commands so item will be null.
            ItemId containerId = ExceptionUtils.GetNonNullOrThrow(commandContext.ContainerId, nameof(commandContext.ContainerId), "GetRootNodeCommandsLegacy");
            // The container must resolve to a core item, or this call throws.
            CoreItem containerItem = CoreItemFromIdOrThrow(executionContext, containerId, "GetRootNodeCommandsLegacy");

            Guid dataSourceId = containerItem.DataSourceId;

            var coreCommandContext = new CoreCommandContext(
                Array.Empty<CoreItem>(),
                containerItem,
                commandContext.ParentWindowHandle,
                commandContext.WorkspaceRoot,
                commandContext.AllowGUICommands,
                false);

            ICoreProvider provider = m_dataSourceManager.ProviderById(dataSourceId);

            var providerCommands = new List<AddInFramework.DataSourceProviders.HostViews.V1500.Command>();
            // The provider starts from an empty seed list, and its commands are mapped to service
            // commands.
            var commands = provider.GetRootNodeCommands(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), coreCommandContext, providerCommands).Select(CoreProviderCommandToWcfCommand).ToList();

            // Copy the list just in case we need to add to our Root View
            var rootViewCommands = commands.ToList();

            // Only drives that are not fixed get a Remove Drive command.
            if (!provider.ConfigurationInstance.IsFixedDrive)
            {
                // Try to put the Remove Drive command below the ClearCache command.
                // If there is no ClearCache command, put the command at the end
                // and start a new menu group.
                int clearCachePos = commands.FindIndex(c => c.Id.Equals("Platform.ClearCache", StringComparison.InvariantCulture));
                var removeDriveCommand = new Command(RemoveDriveCommandId, Resources.CommandTextRemoveDrive, null, false, false, false, false);
                if (clearCachePos >= 0)
                {
                    // Example: [A, Platform.ClearCache, B] gives index 1, so Remove Drive is
                    // inserted at 2, giving [A, Platform.ClearCache, Remove Drive, B].
                    rootViewCommands.Insert(clearCachePos + 1, removeDriveCommand);
                }
                else
                {
                    // Without ClearCache, the command is appended and marked as starting its own
                    // group. On an empty list it becomes the only entry.
                    removeDriveCommand.IsBeginningOfGroup = true;
                    rootViewCommands.Add(removeDriveCommand);
                }
                
            }

            return rootViewCommands;
        }

        /// <summary>
        /// The drive route logs the call under the literal name shown and offers no root-node
        /// commands.
        /// </summary>
        private IEnumerable<Command> GetRootNodeCommands(IMountedDrive drive)
        {
            LogApiCompatibilityMessage(drive, "GetRootNodeComands");
            return Array.Empty<Command>();
        }

        #endregion

        #region ExecuteCommand
        public CommandResult ExecuteCommand(ExecutionContext context, Command command, CommandContext commandContext)
        {
            // The argument checks sit inside the try, so their failures are handled by the catch
            // blocks below.
            try
            {
                Check.IsNotNull(command, nameof(command));
                Check.IsNotNull(commandContext, nameof(commandContext));

                // A non-empty container id takes precedence, and the drive is resolved from it
                // alone. Otherwise the selected ids are used. A null ContainerId throws here and
                // lands in the general catch.
                ItemId[] selectedItems = string.IsNullOrEmpty(commandContext.ContainerId.Data)
                                             ? commandContext.ItemIds
                                             : new[] { commandContext.ContainerId };
                IMountedDrive drive = GetDriveFromId(selectedItems);
                return drive != null
                    ? ExecuteCommand(drive, command, commandContext)
                    : ExecuteCommandLegacy(context, command, commandContext);
            }
            catch (ProviderException ex)
            {
                // The specific ProviderException and ExpectedException clauses are matched before
                // the general Exception clause, so each gets its own conversion.
                throw HandleProviderExceptions(ex, nameof(ExecuteCommand));
            }
            catch (ExpectedException ex)
            {
                throw HandleExpectedException(ex);
            }
            catch (Exception ex)
            {
                // A cancelled operation returns an empty CommandResult instead of a fault.
                if (IsOperationCanceledException(ex))
                {
                    return new CommandResult();
                }

                // The error is posted, and a balloon may be shown, before the fault is thrown back
                // to the client.
                ProcessExceptionWithDisplayErrorData(ex);
                throw CreateMelvitiaFaultExceptionFromException(ex);
            }
        }

        /// <summary>
        /// Replayable commands are not run now. They are wrapped in a PendingCommand, queued
        /// against the parent window handle, and reported as Async. ExecuteCommandReplay later runs
        /// ExecuteCommandInternal without this queueing step.
        /// </summary>
        private CommandResult ExecuteCommandLegacy(ExecutionContext context, Command command, CommandContext commandContext)
        {
            if (command.CanBeReplayed)
            {
                // This Item will be null because a command is being replayed.  We need to get the dataSourceId
                // of the final item.
                ItemId containerId = ExceptionUtils.GetNonNullOrThrow(commandContext.ContainerId, nameof(commandContext.ContainerId), "ExecuteCommandLegacy");
                // The container item supplies the DataSourceId stored with the pending command.
                // This throws when the container does not resolve.
                CoreItem containerItem = CoreItemFromIdOrThrow(context, containerId, "ExecuteCommandLegacy");

                var pendingCommand = new PendingCommand(
                    context,
                    this,
                    _facilities.PendingTasksManager,
                    containerItem.DataSourceId,
                    command,
                    commandContext);

                _facilities.PendingTasksManager.AddPendingTask(commandContext.ParentWindowHandle, pendingCommand);
                return new CommandResult
                {
                    Status = CommandStatus.Async,
                };
            }

            // Commands that cannot be replayed run synchronously.
            return ExecuteCommandInternal(context, command, commandContext);
        }

        private CommandResult ExecuteCommand(IMountedDrive drive, Command command, CommandContext commandContext)
        {
            // Only ItemIds are mapped to drive paths; the container id is not passed to the drive.
            FileSystemPath[] fileSystemPaths = commandContext.ItemIds.Select(id => id.ToFileSystemPath(drive)).ToArray();
            // The asynchronous drive call is waited on synchronously with no cancellation token.
            // Its boolean result becomes Success or Failure.
            bool success = drive.MenuFacilitator.TryExecuteCommandAsync(command.Id, fileSystemPaths, CancellationToken.None).GetSynchronousResult();

            return new CommandResult()
            {
                Status = success ? CommandStatus.Success : CommandStatus.Failure,
            };
        }

        private static void ProcessExceptionWithDisplayErrorData(
            Exception ex,
            [CallerMemberName] string callerMemberName = "")
        {
            // A display message from the exception or any inner exception replaces the default
            // balloon. Without one, ProcessException shows the default balloon when there is no
            // WCF operation context.
            bool showDefaultBalloon = true;
            string exceptionDisplayMessage = GetExceptionBubbleMessage(ex, "DisplayError", true);
            if (exceptionDisplayMessage != null)
            {
                TrayNotifier.ShowBalloon(exceptionDisplayMessage, TrayNotifier.PostType.Error, int.MaxValue);
                showDefaultBalloon = false;
            }

            // CallerMemberName fills in this method's caller, for example ExecuteCommand, and that
            // name is passed on explicitly.
            ProcessException(showDefaultBalloon, ex, callerMemberName);
        }

        private static void ProcessException(
            Exception ex,
            [CallerMemberName] string callerMemberName = "")
        {
            const bool showDefaultBalloon = true;

            // This overload always asks for the default balloon.
            ProcessException(showDefaultBalloon, ex, callerMemberName);
        }

        private static void ProcessException(
            bool showBalloon,
            Exception ex,
            [CallerMemberName] string callerMemberName = "")
        {
            // The remote details come from the exception's Data entry and default to an empty
            // string.
            string fullExceptionDetailsString = ex.Data["FullExceptionToString"]?.ToString() ?? "";

            var typedException = ex as ExpectedProviderException;
            bool isTypedExceptionExpected = typedException != null;

            // Example: an unexpected exception from ExecuteCommand gives UnexpectedExceptionPrefix
            // + "ExecuteCommand" + newline + "{RemoteExceptionDetails}". The placeholder is filled
            // from messageTemplateArgs.
            string messageTemplate = isTypedExceptionExpected ? ExpectedExceptionPrefix : UnexpectedExceptionPrefix;
            messageTemplate += callerMemberName;
            messageTemplate = messageTemplate + Environment.NewLine + "{RemoteExceptionDetails}";
            object[] messageTemplateArgs = { fullExceptionDetailsString };
            // Custom properties are forwarded only for ExpectedProviderException; otherwise null
            // is passed.
            PostError(showBalloon, ex, typedException?.CustomProperties, messageTemplate, messageTemplateArgs);

            // OperationContext.Current is null outside a WCF operation, so the local balloon
            // appears only then. Expected provider errors show their own message, and all others
            // show the generic resource text.
            if (showBalloon && OperationContext.Current == null)
            {
                TrayNotifier.ShowBalloon(isTypedExceptionExpected ? ex.Message : Resources.UnexpectedError, TrayNotifier.PostType.Error, int.MaxValue);
            }
        }

        private static void PostError(
            bool showDebugBalloon,
            Exception ex,
            IEnumerable<KeyValuePair<string, string>> customProperties,
            string messageTemplate,
            params object[] propertyValues)
        {
            // All errors are tagged DesktopConnectorServices. The balloon flag is passed through
            // as the first argument.
            MessageProcessor.PostError(
                showDebugBalloon,
                Tags.DesktopConnectorServices,
                customProperties,
                ex,
                messageTemplate,
                propertyValues);
        }

        private static TResult CatchAndPostError<TResult>(
            Func<TResult> func,
            string messageTemplate,
            params object[] propertyValues)
        {
            // This wrapper uses the same tag with no custom properties and returns whatever
            // MessageProcessor.CatchAndPostError returns.
            return MessageProcessor.CatchAndPostError(
                func,
                Tags.DesktopConnectorServices,
                customProperties: null,
                messageTemplate,
                propertyValues);
        }


        /// <summary>
        /// An IExpectedException's message wins. Otherwise a non-null Data value under dataKey is
        /// used. Otherwise, when checkDeep is set, the inner exception is tried. Example: a plain
        /// outer exception wrapping an IExpectedException with message "Disk full" returns "Disk
        /// full". The recursion ends with null at the innermost exception.
        /// </summary>
        private static string GetExceptionBubbleMessage(Exception ex, string dataKey, bool checkDeep)
        {
            if (ex == null)
            {
                return null;
            }

            if (ex is IExpectedException exp)
            {
                return exp.Message;
            }

            if (ex.Data.Contains(dataKey))
            {
                object val = ex.Data[dataKey];
                // A key that is present but holds null does not stop the search; it falls through
                // to the inner exception.
                if (val != null)
                    return val.ToString();
            }

            if (!checkDeep)
            {
                return null;
            }

            return GetExceptionBubbleMessage(ex.InnerException, dataKey, checkDeep);
        }

        /// <summary>
        /// A replay skips the drive lookup, the pending queue and the catch blocks of
        /// ExecuteCommand.
        /// </summary>
        public void ExecuteCommandReplay(ExecutionContext context, Command command, CommandContext commandContext)
        {
            ExecuteCommandInternal(context, command, commandContext);
        }
        #endregion

        #region Drag and Drop/ Clipboard
        /// <summary>
        /// This method is not wrapped in an exception handler, so lookup and provider errors
        /// propagate as thrown.
        /// </summary>
        public DropEffect CanDropFilesOnContainer(ExecutionContext context, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            if (clipboardData == null)
            {
                throw new ArgumentNullException(nameof(clipboardData));
            }

            IMountedDrive drive = GetDriveFromId(container);
            return drive != null
                ? CanDropFilesOnContainer(drive, container)
                : CanDropFilesOnContainerLegacy(context, allowedDropEffect, clipboardData, container);
        }

        private DropEffect CanDropFilesOnContainerLegacy(ExecutionContext context, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId container)
        {
            // The container must resolve to a core item, or this throws.
            CoreItem containerItem = CoreItemFromIdOrThrow(context, container, "CanDropFilesOnContainerLegacy");
            ICoreProvider provider = m_dataSourceManager.ProviderById(containerItem.DataSourceId);

            // A missing provider or workspace means the drop target cannot accept files.
            if (provider == null ||
                provider.Workspace == null)
            {
                return DropEffect.None;
            }

            // The container must allow creating items in it.
            if (!containerItem.CanCreate)
            {
                return DropEffect.None;
            }

            // Null public paths are treated as an empty selection.
            string[] sourceFilePaths = (clipboardData.PublicFilePaths != null)
                                     ? clipboardData.PublicFilePaths.ToArray()
                                     : new string[] { };
            IEnumerable<ClipboardDataObjectFileDescriptor> fileDescriptors = clipboardData.FileDescriptors;

            // Private data is checked first. Public paths are used only when private data is
            // absent, and file descriptors only when both of the others are empty.
            ClipboardPrivateData privateData = ClipboardPrivateData.Deserialize(clipboardData.PrivateData);
            if (privateData != null)
            {
                if (AreAllDropItemsFromTargetProvider(provider, privateData))
                {
                    // Items from the same provider get the provider-specific drag-drop decision.
                    // Its out value is discarded.
                    return GetOperationForDragDropWithinProvider(context.ToCoreExecutionContext(_facilities.ProcessManager), provider, containerItem, allowedDropEffect, privateData, out _);
                }
                else
                {
                    // This is a drag/drop from the shell into Melvitia
                    // Currently only the main downloadable file can be dragged into Melvitia from the shell.  Since
                    // main download copies are the only items that will come through for this case, we can
                    // assume that all items hit the same check here.
                    if (!ItemsArePrimaryDownloadableFilesOnly(privateData.Files))
                    {
                        return DropEffect.None;
                    }
                    else
                    {
                        return DropEffect.Copy;
                    }
                }
            }
            else if (sourceFilePaths.Any())
            {
                // This handles the drag/drop within melvitia because there will be no
                // private data.
                if (!AreSourceFilePathsAcceptableForDragDrop(sourceFilePaths))
                {
                    return DropEffect.None;
                }
                else
                {
                    return DropEffect.Copy;
                }
            }
            else if (fileDescriptors.Any())
            {
                // Only non-null source paths are checked. If every descriptor lacks a source path,
                // the sequence is empty, passes the check and yields Copy.
                if (!AreSourceFilePathsAcceptableForDragDrop(fileDescriptors.Select(fd => fd.SourcePath).WhereNotNull()))
                {
                    return DropEffect.None;
                }
                else
                {
                    return DropEffect.Copy;
                }
            }

            // No private data, paths or descriptors means there is nothing to drop.
            return DropEffect.None;
        }

        private static DropEffect CanDropFilesOnContainer(IMountedDrive drive, ItemId container)
        {
            MelvitiaId cid = container.ToMelvitiaId();
            // The container's relative path is joined to the drive's workspace folder to get its
            // location on disk.
            string absolutePath = Path.Combine(drive.GetWorkspaceLocation(), cid.RelativePath);
            // Copy is allowed only when that folder exists on disk and the drive accepts new files
            // there.
            if (Directory.Exists(absolutePath) && drive.IsValidLocationToAddFiles(new FolderPath(absolutePath)))
            {
                return DropEffect.Copy;
            }
            else
            {
                return DropEffect.None;
            }
        }

        /// <summary>
        /// Every path must share the first non-empty directory, compared case-insensitively.
        /// Example: C:\a\x.txt and C:\A\y.txt pass, while C:\a\x.txt and C:\b\y.txt fail. A path
        /// with an empty directory part does not set the first directory, and an empty sequence
        /// passes.
        /// </summary>
        private static bool AreSourceFilePathsAcceptableForDragDrop(IEnumerable<string> filePaths)
        {
            string firstDirectory = string.Empty;
            foreach (string filePath in filePaths)
            {
                string directory = Path.GetDirectoryName(filePath);

                if (string.IsNullOrEmpty(firstDirectory))
                {
                    firstDirectory = directory;
                }
                else if (!firstDirectory.Equals(directory, StringComparison.OrdinalIgnoreCase))
                {
                    // too many root directories in multi selection (disallow)
                    return false;
                }
            }

            return true;
        }

        public CommandResult DropFilesOnContainer(ExecutionContext executionContext, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId container)
        {
            try
            {
                IMountedDrive drive = GetDriveFromId(container);
                // The drive route receives only the clipboard's public file paths.
                return drive != null
                    ? DropFilesOnContainer(drive, container, clipboardData.PublicFilePaths)
                    : DropFilesOnContainerLegacy(executionContext, allowedDropEffect, clipboardData, container);
            }
            catch (ProviderException ex)
            {
                throw HandleProviderExceptions(ex, nameof(DropFilesOnContainer));
            }
            catch (ExpectedException ex)
            {
                throw HandleExpectedException(ex);
            }
            catch (Exception ex)
            {
                if (IsOperationCanceledException(ex))
                {
                    return new CommandResult();
                }

                // A ProviderException nested inside another exception still gets provider handling
                // instead of the generic fault.
                var providerEx = ex.FindExceptionOfTypeRecursive<ProviderException>();
                if (providerEx != null)
                {
                    throw HandleProviderExceptions(providerEx, nameof(DropFilesOnContainer));
                }

                ProcessExceptionWithDisplayErrorData(ex);
                throw CreateMelvitiaFaultExceptionFromException(ex);
            }
            finally
            {
                // The test log entry is written after success, cancellation or a rethrown fault.
                LogForTest("DesktopConnectorService.DropFilesOnContainer_Completed", "");
            }
        }

        private CommandResult DropFilesOnContainerLegacy(ExecutionContext executionContext, DropEffect allowedDropEffect, ClipboardDataObject clipboardData, ItemId container)
        {
            // The drop is performed first. The container is then resolved again to find the
            // provider named in the log entry.
            CommandResult result = DropFilesOnContainerInternal(executionContext.ToCoreExecutionContext(_facilities.ProcessManager), allowedDropEffect, clipboardData, container);

            // Log the drop in ADP.
            CoreItem item = CoreItemFromIdOrThrow(executionContext, container, "DropFilesOnContainerLegacy");
            ICoreProvider provider = m_dataSourceManager.ProviderById(item.DataSourceId);

            // When no execution context is supplied, -1 is logged in place of the external
            // application id.
            AdpLogDrop(result, provider.AddInName, executionContext == null ? -1 : executionContext.ExternalApplicationId);

            return result;
        }
        #endregion
    }
}
