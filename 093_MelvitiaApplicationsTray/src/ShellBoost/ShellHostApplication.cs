/*
 * Adapts a desktop connector service to the shell host interface. Shell requests for folder
 * listings, properties, menus, commands, rename, new folder, thumbnails and drag and drop become
 * service calls, each with an ExecutionContext built from the caller's parent window handle, and
 * the results are wrapped in ShellItem, ShellPropertyDefinition, ShellMenuItem and
 * ShellPropertyValue adapters. Every outbound call goes through a nested wrapper that catches
 * exceptions, logs them under the calling member's name and returns a default, so callers get null
 * or empty results instead of service exceptions. Service change events are re-raised as the shell
 * contract's events with the same paths and provider id, and drag and drop uses a private
 * serialized payload written in DragDropBegin and read back in DragDropOver and DragDropExecute.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Shell;
using Melvitia.Common.Contracts.Shell.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Server.Core.Service;
using Autodesk.Common.Logging;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Autodesk.Extensions;
using Vtip = Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using ItemRelativePathsEventArgs = Melvitia.Common.Contracts.Shell.ItemRelativePathsEventArgs;
using DirectoryUpdatedEventArgs = Melvitia.Common.Contracts.Shell.DirectoryUpdatedEventArgs;
using CommandContext = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.CommandContext;
using ExecutionContext = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.ExecutionContext;

namespace Melvitia.Applications.Tray.ShellBoost
{
    internal class ShellHostApplication : IShellHostApplication
    {
        /// <summary>
        /// Used for every outbound call; the raw service passed to the constructor is used directly
        /// only for event subscription.
        /// </summary>
        private readonly DesktopConectorServiceWithExceptionHandling _service;
        /// <summary>
        /// Set once in the constructor and returned unchanged by GetAppDataPath.
        /// </summary>
        private readonly FolderPath _appDataPath;

        /// <summary>
        /// DragDropBegin writes the serialized private data under this format name and
        /// GetClipboardData reads it back, so both must use the same string; if the read finds
        /// nothing, a drop falls back to the data object's public file paths and descriptors.
        /// </summary>
        internal const string CUSTOM_DATA_OBJECT_FORMAT = "DesktopConnector.DataObjectFormat";

        /// <summary>
        /// These four events are raised only from the service handlers below, which convert the
        /// service's vtip argument types into the shell contract types of the same name.
        /// </summary>
        public event EventHandler<ItemRelativePathsEventArgs> ItemsCreated;
        public event EventHandler<ItemRelativePathsEventArgs> ItemsUpdated;
        public event EventHandler<ItemRelativePathsEventArgs> ItemsDeleted;
        public event EventHandler<DirectoryUpdatedEventArgs> DirectoryUpdated;

        public ShellHostApplication(IDesktopConnectorService service, ILogger logger, FolderPath appDataPath)
        {
            Check.IsNotNull(service, nameof(service));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(appDataPath, nameof(appDataPath));

            // The logger goes only to the wrapper; this class logs nothing itself.
            _service = new DesktopConectorServiceWithExceptionHandling(service, logger);
            _appDataPath = appDataPath;

            // Subscribes on the raw service, so the service's events hold a reference to this
            // instance for as long as it is subscribed.
            SubscribeToServiceEvents(service);
        }

        private void SubscribeToServiceEvents(IDesktopConnectorService service)
        {
            service.ItemsCreated += OnServiceItemsCreated;
            service.ItemsUpdated += OnServiceItemsUpdated;
            service.ItemsDeleted += OnServiceItemsDeleted;
            service.DirectoryUpdated += OnServiceDirectoryUpdated;
        }

        private void OnServiceItemsCreated(object sender, Vtip.ItemRelativePathsEventArgs e)
        {
            // The service's ProviderId becomes the driveId of the re-raised event.
            FireItemsCreatedEvent(e.ItemRelativePaths, e.ProviderId);
        }

        private void OnServiceItemsUpdated(object sender, Vtip.ItemRelativePathsEventArgs e)
        {
            FireItemsUpdatedEvent(e.ItemRelativePaths, e.ProviderId);
        }

        private void OnServiceItemsDeleted(object sender, Vtip.ItemRelativePathsEventArgs e)
        {
            FireItemsDeletedEvent(e.ItemRelativePaths, e.ProviderId);
        }

        private void OnServiceDirectoryUpdated(object sender, Vtip.DirectoryUpdatedEventArgs e)
        {
            // RefreshItemsRecursively is passed through unchanged, together with the paths and the
            // provider id.
            FireDirectoryUpdatedEvent(e.ItemRelativePaths, e.ProviderId, e.RefreshItemsRecursively);
        }

        public IShellItem GetRootFolder(IShellExecutionContext executionContext)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));

            // GetDrive fetches all data sources on each call, so the root lookup costs a full data
            // source query.
            var drive = GetDrive(executionContext.DriveId);
            // Null when no data source has the context's DriveId, including the case where the
            // service call failed and the wrapper returned an empty list.
            return drive == null ? null : new ShellItem(drive.Root);
        }

        public CommandMap GetCommandMap()
        {
            return _commandMap;
        }

        /// <summary>
        /// Static, so all instances share one map, and GetCommandMap returns the same object on
        /// every call.
        /// </summary>
        private static CommandMap _commandMap = new CommandMap(
            "Platform.NewFolder",
            "Platform.Delete",
            "Rename",
            "Explore");

        public GetChildrenResponse GetChildren(IShellExecutionContext executionContext,
            IShellItem parentFolder, bool foldersOnly)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));
            Check.IsNotNull(parentFolder, nameof(parentFolder));
            Check.IsTrue(parentFolder.IsFolder, nameof(parentFolder));

            // foldersOnly selects ChildOptions.ContainersOnly, otherwise ChildOptions.All; on
            // failure the wrapper returns an empty sequence and reports the exception through the
            // out parameter.
            var items = _service.GetChildren(
                new ExecutionContext(executionContext.ParentWindowHandle),
                new ItemId(parentFolder.Id),
                foldersOnly ? ChildOptions.ContainersOnly : ChildOptions.All, out var exception);

            // The projection is lazy: ShellItem objects are created when the response is
            // enumerated, after the wrapper's try block has already returned.
            var result = items?.Select(c => new ShellItem(c));

            // Null on success; on failure the shell gets the exception's message together with an
            // empty item list.
            var error = exception?.Message;

            // The fallback covers a service that returns null without throwing.
            return new GetChildrenResponse(result ?? Enumerable.Empty<IShellItem>(), error);
        }

        public IEnumerable<IShellPropertyDefinition> GetPropertyDefinitions(IShellExecutionContext executionContext)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));

            var context = new ExecutionContext(executionContext.ParentWindowHandle);
            var propertyDefinitions = _service.GetAvailablePropertyDefinitions(context, executionContext.DriveId);

            // Keeps only visible definitions, and ToArray fixes the instances so that the flags
            // set below land on the same objects that are returned; a lazy sequence would create
            // fresh, unflagged objects on each enumeration.
            var result = propertyDefinitions?.Where(p => p.IsVisible).Select(p => new ShellPropertyDefinition(p)).ToArray();

            // Null here only when the service itself returned null, since a failed call yields the
            // wrapper's empty default instead.
            if (result == null) return result;

            // Lookup ignores case, so an active id "Size" matches a definition "size"; two visible
            // definitions whose ids differ only in case make ToDictionary throw.
            var dic = result.ToDictionary(p => p.Id, p => p, StringComparer.OrdinalIgnoreCase);

            var activeDefinitions = _service.GetDefaultActivePropertyDefinitions(context, executionContext.DriveId);
            var activeDefinitionsArray = activeDefinitions?.ToArray();

            if (activeDefinitionsArray != null)
            {
                // VisibleIndex is the position in the active list, not in the result; with active
                // [A, B], A gets 0 and B gets 1, and with active [Hidden, B] where Hidden is not
                // visible, B still gets 1 and index 0 stays unused.
                for (var i = 0; i < activeDefinitionsArray.Length; i++)
                {
                    if (dic.TryGetValue(activeDefinitionsArray[i].Id, out var pd))
                    {
                        pd.OnByDefault = true;
                        pd.VisibleIndex = i;
                    }
                }
            }

            return result;
        }

        public IEnumerable<IShellPropertyDefinition> GetTooltipPropertyDefinitions(IShellExecutionContext executionContext)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));

            // Unlike GetPropertyDefinitions, tooltip definitions are not filtered by IsVisible and
            // get no default-active flags.
            var result = _service.GetTooltipPropertyDefinitions(
                    new ExecutionContext(executionContext.ParentWindowHandle), executionContext.DriveId)
                .Select(p => new ShellPropertyDefinition(p))
                .ToArray();
            return result;
        }

        public IEnumerable<IShellPropertyDefinition> GetDetailsPanelPropertyDefinitions(IShellExecutionContext executionContext)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));

            // Same as the tooltip case: every returned definition is kept, with no visibility
            // filter.
            var result = _service.GetDetailsPanelPropertyDefinitions(
                    new ExecutionContext(executionContext.ParentWindowHandle), executionContext.DriveId)
                .Select(p => new ShellPropertyDefinition(p))
                .ToArray();
            return result;
        }

        public IEnumerable<IShellPropertyValue> GetItemProperties(IShellExecutionContext executionContext,
            IShellItem item, IEnumerable<string> propertyDefinitionIds)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));
            Check.IsNotNull(item, nameof(item));
            Check.IsNotNull(propertyDefinitionIds, nameof(propertyDefinitionIds));

            // Queries a single item with default PropertySettings; the requested ids are copied to
            // an array before the call.
            var results = _service.GetProperties(new ExecutionContext(executionContext.ParentWindowHandle),
                new[] { new ItemId(item.Id) },
                propertyDefinitionIds.ToArray(), new PropertySettings());

            // Guards only against a null service result, because a failed call yields the
            // wrapper's new, empty PropertyValues.
            if (results == null) return Enumerable.Empty<IShellPropertyValue>();

            // Produces one ShellPropertyValue per entry of Values, lazily.
            return results.Values.Select(p => new ShellPropertyValue(p));
        }

        private DataSourceInstance GetDrive(Guid driveId)
        {
            // Built without a window handle, unlike the other calls, which pass the shell's parent
            // window.
            var drives = _service.GetDataSources(new ExecutionContext());
            // Matches by Guid equality, so the first data source with that id wins and no match
            // gives null.
            return drives?.FirstOrDefault(d => d.Id.Equals(driveId));
        }

        public IEnumerable<IShellMenuItem> GetMenus(IShellExecutionContext executionContext,
            IShellItem parentFolder, IEnumerable<IShellItem> selectionSet, bool isInTreeView)
        {
            // RetrieveShellCommands is false in the tree view, so menus there exclude shell
            // commands; the selection ids are materialized before the call.
            var commandContext = new CommandContext(parentFolder.Name)
            {
                ItemIds = selectionSet.Select(item => new ItemId(item.Id)).ToArray(),
                ContainerId = new ItemId(parentFolder.Id),
                RetrieveShellCommands = !isInTreeView
            };

            var commands = _service.GetCommands(new ExecutionContext(executionContext.ParentWindowHandle),
                commandContext)?.Select(i => new ShellMenuItem(i)).ToArray();

            return commands ?? Enumerable.Empty<IShellMenuItem>();
        }

        public IEnumerable<IShellMenuItem> GetRootMenus(IShellExecutionContext executionContext,
            IShellItem parentFolder)
        {
            // Root menus have no selected items and always request shell commands.
            var commandContext = new CommandContext(parentFolder.Name)
            {
                ItemIds = new ItemId[0],
                ContainerId = new ItemId(parentFolder.Id),
                RetrieveShellCommands = true
            };

            var commands = _service.GetRootNodeCommands(new ExecutionContext(executionContext.ParentWindowHandle),
                commandContext)?.Select(i => new ShellMenuItem(i)).ToArray();

            return commands ?? Enumerable.Empty<IShellMenuItem>();
        }

        public void ExecuteCommand(IShellExecutionContext executionContext, IShellItem parentFolder,
            string commandId, IEnumerable<IShellItem> selectionSet)
        {
            var commandContext = new CommandContext(parentFolder.Name)
            {
                ItemIds = selectionSet.Select(item => new ItemId(item.Id)).ToArray(),
                ContainerId = new ItemId(parentFolder.Id),
                RetrieveShellCommands = true
            };

            // Only the command id is supplied; the other constructor arguments are null or false.
            var command = new Command(commandId, null, null, false);

            // The CommandResult is discarded, so a failed command is only logged by the wrapper
            // and never reported to the shell.
            _service.ExecuteCommand(
                new ExecutionContext(executionContext.ParentWindowHandle),
                command, commandContext);
        }

        public IShellItem Rename(IShellExecutionContext executionContext, IShellItem itemToRename, string newName)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));
            Check.IsNotNull(itemToRename, nameof(itemToRename));
            Check.IsNotNull(newName, nameof(newName));

            // The final false goes to the wrapper's allowOpenFileOverride parameter.
            var commandResult = _service.Rename(
                new ExecutionContext(executionContext.ParentWindowHandle),
                new ItemId(itemToRename.Id),
                newName, false);

            // Null when the call threw (the wrapper returns null), when the service returned
            // nothing, or when the status is anything but Success.
            if (commandResult == null)
            {
                return null;
            }

            if (commandResult.Status != CommandStatus.Success)
            {
                return null;
            }

            // Picks the renamed item from the result; see ConvertCommandResultToItem for which
            // list wins.
            var item = ConvertCommandResultToItem(commandResult);

            return item == null ? null : new ShellItem(item);
        }

        public IShellItem NewFolder(IShellExecutionContext executionContext, IShellItem parentFolder)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));
            Check.IsNotNull(parentFolder, nameof(parentFolder));

            // RetrieveShellCommands keeps its default here, and no items are selected because the
            // folder is created inside ContainerId.
            var commandContext = new CommandContext(parentFolder.Name)
            {
                ItemIds = new ItemId[0],
                ContainerId = new ItemId(parentFolder.Id),
            };

            // Uses the same id as the "Platform.NewFolder" entry in the command map.
            var command = new Command("Platform.NewFolder", null, null, false);

            var commandResult = _service.ExecuteCommand(
                    new ExecutionContext(executionContext.ParentWindowHandle),
                    command, commandContext);
                
            // Only the first created item is returned, and any others are ignored; null when the
            // call failed or nothing was reported as created.
            if (commandResult != null && commandResult.ItemsCreated != null
                                      && commandResult.ItemsCreated.Any())
            {
                return new ShellItem(commandResult.ItemsCreated[0]);
            }

            return null;
        }

        public byte[] GetThumbnail(IShellExecutionContext executionContext, IShellItem item,
            int maximumSizeInPixels)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));
            Check.IsNotNull(item, nameof(item));

            // The data source comes from the item, not from the context's DriveId; the wrapper
            // calls the service's legacy thumbnail method and returns null on failure.
            return _service.GetThumbnailBytes(
                new ExecutionContext(executionContext.ParentWindowHandle),
                item.DataSourceId,
                new ItemId(item.Id),
                maximumSizeInPixels);
        }

        public FolderPath GetAppDataPath()
        {
            return _appDataPath;
        }

        private void FireItemsCreatedEvent(IEnumerable<string> relativePaths, Guid driveId)
        {
            // Each Fire method reads the event field once, so the argument is a snapshot of the
            // subscribers, and the null check in the shared helper makes a call with no
            // subscribers do nothing.
            FireItemEventRelativePathEvent(ItemsCreated, relativePaths, driveId);
        }

        private void FireItemsUpdatedEvent(IEnumerable<string> relativePaths, Guid driveId)
        {
            FireItemEventRelativePathEvent(ItemsUpdated, relativePaths, driveId);
        }

        private void FireItemsDeletedEvent(IEnumerable<string> relativePaths, Guid driveId)
        {
            FireItemEventRelativePathEvent(ItemsDeleted, relativePaths, driveId);
        }

        private void FireDirectoryUpdatedEvent(IEnumerable<string> relativePaths, Guid driveId, bool refreshItemsRecursively)
        {
            // Raised synchronously on whichever thread the service raised its own event.
            var e = new DirectoryUpdatedEventArgs(relativePaths, driveId, refreshItemsRecursively);
            DirectoryUpdated?.Invoke(this, e);
        }
        
        private void FireItemEventRelativePathEvent(EventHandler<ItemRelativePathsEventArgs> eventHandler, IEnumerable<string> relativePaths, Guid driveId)
        {
            var e = new ItemRelativePathsEventArgs(relativePaths, driveId);
            eventHandler?.Invoke(this, e);
        }

        public void PrepareItemForOpen(IShellExecutionContext executionContext, RelativePath relativePath)
        {
            // The explicit string conversion of RelativePath is what the service expects; failures
            // are logged and swallowed.
            _service.PrepareItemForOpen(new ExecutionContext(executionContext.ParentWindowHandle),
                executionContext.DriveId, (string)relativePath);
        }

        public IShellItem GetItemByPath(IShellExecutionContext executionContext, RelativePath relativePath)
        {
            // Asks for a single path and returns only the first item; null when the call failed or
            // the service found nothing.
            var items = _service.GetItemsByPaths(new ExecutionContext(executionContext.ParentWindowHandle),
                executionContext.DriveId
                , new[] { (string)relativePath });

            if (items == null || !items.Any())
            {
                return null;
            }

            return new ShellItem(items[0]);
        }

        public void DragDropBegin(IShellExecutionContext executionContext, IShellItem parentItem, IEnumerable<IShellItem> items, IShellDataObject dataObject)
        {
            Check.IsNotNull(parentItem, nameof(parentItem));
            Check.IsNotNull(items, nameof(items));
            Check.IsNotNull(dataObject, nameof(dataObject));

            // Lazy: the InvalidCastException for a non-ShellItem surfaces when the next line
            // enumerates.
            var shellItems = items.Select(CastToShellItem);
            
            // Local paths are published only when every item is a non-folder with a FullPath; two
            // such files give both paths, while a file plus a folder gives none, and an empty
            // selection also gives an empty list.
            var localPaths = !shellItems.All(i => !i.IsFolder && i.FullPath != null) ? Enumerable.Empty<FileSystemPath>() : shellItems.Select(si => si.FullPath).WhereNotNull().ToList();
                
            dataObject.SetFilePaths(localPaths);

            // Unlike the public paths, the private data covers every item, including folders.
            var privateData = CreatePrivateData(parentItem, items);

            if (privateData != null)
            {
                // The payload lets a later drop onto this host read back the relative paths and
                // data source instead of relying on local file paths.
                var serializedPrivateData = privateData.Serialize();
                dataObject.Write(CUSTOM_DATA_OBJECT_FORMAT, serializedPrivateData);
                // Runs synchronously before DragDropBegin returns, once per downloadable
                // non-container file, using the parent folder's data source; each failure is
                // logged and swallowed, so the remaining files are still prepared.
                privateData.Files.ForEach(file =>
                {
                    if (file.IsDownloadable && !file.IsContainer)
                    {
                        _service.PrepareItemForOpen(new ExecutionContext(executionContext.ParentWindowHandle),
                            privateData.DataSourceId, file.RelativePath);
                    }
                });
            }
        }

        private ClipboardPrivateData CreatePrivateData(IShellItem parentFolder, IEnumerable<IShellItem> items)
        {
            // Every item must be a ShellItem, because only that type exposes CanMove,
            // IsDownloadable and RelativePath.
            var files = items.Select(CastToShellItem).Select(shellItem => new ClipboardPrivateDataFile
            {
                CanMove = shellItem.CanMove,
                IsContainer = shellItem.IsFolder,
                IsDownloadable = shellItem.IsDownloadable,
                RelativePath = (string)shellItem.RelativePath
            });

            // The data source id is taken from the parent folder, so all files are assumed to
            // share it; ToList materializes the files here, so cast errors surface in this method.
            return new ClipboardPrivateData
            {
                DataSourceId = parentFolder.DataSourceId,
                Files = files.ToList()
            };
        }

        private static ShellItem CastToShellItem(IShellItem iShellItem)
        {
            // Items from any other IShellItem implementation are rejected with an exception rather
            // than skipped.
            if (!(iShellItem is ShellItem shellItem))
            {
                throw new InvalidCastException("This shell item interface was not implemented by the shell host application");
            }

            return shellItem;
        }

        private static ClipboardDataObject GetClipboardData(IReadOnlyShellDataObject clipboard)
        {
            // Private data is preferred; it is present only when the drag started in DragDropBegin
            // of this host type.
            var privateData = clipboard.Read(CUSTOM_DATA_OBJECT_FORMAT);
            ClipboardPrivateData clipboardPrivateData = null;
            if (privateData != null)
            {
                clipboardPrivateData = ClipboardPrivateData.Deserialize(privateData);
            }

            IList<string> destinationFileNames;
            var possibleFiles = Enumerable.Empty<ShellDataObjectFileDescriptor>();

            // With private data, the names are the stored relative paths and no file descriptors
            // are used; without it, the data object's public paths and descriptors are taken.
            if (clipboardPrivateData != null)
            {
                destinationFileNames = clipboardPrivateData.Files
                    .Select(i => (string)i.RelativePath)
                    .ToList();
            }
            else
            {
                destinationFileNames = clipboard.GetFilePaths().Select(f => f.Value).ToArray();
                possibleFiles = clipboard.GetFileDescriptors();
            }

            // SourcePath may be null, in which case the descriptor carries a null source.
            var fileDescriptors = possibleFiles.Select(fd => new ClipboardDataObjectFileDescriptor(fd.DestinationFilename, fd.SourcePath?.Value));

            // The private data is serialized again for the service, and is null when none was
            // found.
            return new ClipboardDataObject(destinationFileNames, clipboardPrivateData?.Serialize(), fileDescriptors);
        }

        public ShellDragEffects DragDropOver(IShellExecutionContext executionContext, IShellItem destination,
            IReadOnlyShellDataObject dataObject, int keyState, ShellDragEffects allowedEffects)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));
            Check.IsNotNull(destination, nameof(destination));
            Check.IsNotNull(dataObject, nameof(dataObject));

            var clipboardData = GetClipboardData(dataObject);

            // No file paths and no descriptors means nothing droppable, so the method returns no
            // effect without calling the service.
            var hasPublicFiles = clipboardData.PublicFilePaths != null && clipboardData.PublicFilePaths.Count != 0;
            var hasFileDescriptors = clipboardData.FileDescriptors.Any();
            if (!hasPublicFiles && !hasFileDescriptors)
            {
                return 0;
            }

            // A failed call yields default(DropEffect) from the wrapper, and any value other than
            // Copy or Move ends as None.
            var dropEffect = _service.CanDropFilesOnContainer(new ExecutionContext(executionContext.ParentWindowHandle),
                (DropEffect)allowedEffects, clipboardData,
                new ItemId(destination.Id));

            var result = ShellDragEffects.None;
            if (dropEffect == DropEffect.Copy)
            {
                result = ShellDragEffects.Copy;
            }

            // For example, keyState 9 gives 9 & 8 = 8 and so Copy, while keyState 1 gives 1 & 8 =
            // 0 and keeps Move.
            if (dropEffect == DropEffect.Move)
            {
                // Holding the Control key (MK_CONTROL = 8) turns the move into a copy.
                result = (keyState & 8) == 0 ? ShellDragEffects.Move : ShellDragEffects.Copy;
            }

            return result;
        }

        public void DragDropExecute(IShellExecutionContext executionContext, IShellItem destination,
            IReadOnlyShellDataObject dataObject, ShellDragEffects allowedEffects, System.Action onUpdate)
        {
            Check.IsNotNull(executionContext, nameof(executionContext));
            Check.IsNotNull(destination, nameof(destination));
            Check.IsNotNull(dataObject, nameof(dataObject));

            // The data object is read on the calling thread, so the background task uses only the
            // extracted ClipboardDataObject.
            var clipboardData = GetClipboardData(dataObject);

            // The task is not awaited, so the method returns before the drop finishes.
            System.Threading.Tasks.Task.Run(() =>
            {
                _service.DropFilesOnContainer(new ExecutionContext(executionContext.ParentWindowHandle),
                    (DropEffect)allowedEffects, clipboardData,
                    new ItemId(destination.Id));

                // Invoked on a thread-pool thread without a null check, and also after a failed
                // drop, because the wrapper swallows the service's exception.
                onUpdate();
            });
        }

        /// <summary>
        /// A single updated item takes priority over a single created one: 1 updated and 1 created
        /// gives the updated item, 2 updated and 1 created gives the created one, and 0 updated and
        /// 2 created gives null.
        /// </summary>
        internal static Item ConvertCommandResultToItem(CommandResult commandResult)
        {
            var itemsUpdated = commandResult.ItemsUpdated ?? Array.Empty<Item>();
            var itemsCreated = commandResult.ItemsCreated ?? Array.Empty<Item>();
            if (itemsUpdated.Length == 1)
                return itemsUpdated[0];
            if (itemsCreated.Length == 1)
                return itemsCreated[0];
            return null;
        }

        /// <summary>
        /// Each public method mirrors one service method, wraps the call in a delegate and passes
        /// it to CatchExceptions, which supplies a per-method default; methods without a default
        /// return null or default on failure.
        /// </summary>
        private class DesktopConectorServiceWithExceptionHandling
        {
            private IDesktopConnectorService Service { get; }
            private ILogger Logger { get; }

            public DesktopConectorServiceWithExceptionHandling(IDesktopConnectorService service, ILogger logger)
            {
                Check.IsNotNull(service, nameof(service));
                Check.IsNotNull(logger, nameof(logger));
                
                Service = service;
                Logger = logger;
            }

            public Item[] GetItemsByPaths(ExecutionContext executionContext,
            Guid dataSourceInstanceId, IEnumerable<string> paths)
            {
                // No default is given, so a failed lookup returns null, which GetItemByPath treats
                // as not found.
                Func<Item[]> f = () => (Service.GetItemsByPaths(executionContext, dataSourceInstanceId, paths));

                return CatchExceptions(f);
            }

            public IEnumerable<Item> GetChildren(ExecutionContext executionContext,
                ItemId parentContainerId, ChildOptions childOptions, out Exception exception)
            {
                // Assigned because an out parameter must be set, then overwritten by the
                // CatchExceptions call below.
                exception = null;
                var defaultValue = Enumerable.Empty<Item>();

                Func<IEnumerable<Item>> f = () => Service.GetChildren(executionContext, parentContainerId, childOptions);
                return CatchExceptions(f, out exception, defaultValue);
            }
                
            public IEnumerable<PropertyDefinition> GetAvailablePropertyDefinitions(ExecutionContext context,
                Guid dataSourceInstanceId)
            {
                var defaultValue = Enumerable.Empty<PropertyDefinition>();

                Func<IEnumerable<PropertyDefinition>> f = () => Service.GetAvailablePropertyDefinitions(context, dataSourceInstanceId);
                return CatchExceptions(f, defaultValue);
            }

            public IEnumerable<PropertyDefinition> GetDefaultActivePropertyDefinitions(
                ExecutionContext context, Guid dataSourceInstanceId)
            {
                var defaultValue = Enumerable.Empty<PropertyDefinition>();

                Func<IEnumerable<PropertyDefinition>> f = () => Service.GetDefaultActivePropertyDefinitions(context, dataSourceInstanceId);
                return CatchExceptions(f, defaultValue);
            }

            public IEnumerable<PropertyDefinition> GetTooltipPropertyDefinitions(ExecutionContext context,
                Guid dataSourceInstanceId)
            {
                var defaultValue = Enumerable.Empty<PropertyDefinition>();

                Func<IEnumerable<PropertyDefinition>> f = () => Service.GetTooltipPropertyDefinitions(context, dataSourceInstanceId);
                return CatchExceptions(f, defaultValue);
            }

            public IEnumerable<PropertyDefinition> GetDetailsPanelPropertyDefinitions(ExecutionContext context,
                Guid dataSourceInstanceId)
            {
                var defaultValue = Enumerable.Empty<PropertyDefinition>();

                Func<IEnumerable<PropertyDefinition>> f = () => Service.GetDetailsPanelPropertyDefinitions(context, dataSourceInstanceId);
                return CatchExceptions(f, defaultValue);
            }

            public PropertyValues GetProperties(ExecutionContext context, ItemId[] itemIds,
                string[] propertyDefinitionIds, PropertySettings settings)
            {
                // A failed call returns this empty instance rather than null.
                var defaultValue = new PropertyValues();

                Func<PropertyValues> f = () => 
                    Service.GetProperties(context, itemIds, propertyDefinitionIds, settings);
                return CatchExceptions(f, defaultValue);
            }

            public IEnumerable<DataSourceInstance> GetDataSources(ExecutionContext executionContext)
            {
                IEnumerable<DataSourceInstance> defaultValue = Enumerable.Empty<DataSourceInstance>();

                Func<IEnumerable<DataSourceInstance>> f = () => Service.GetDataSources(executionContext);
                return CatchExceptions(f, defaultValue);
            }

            public IEnumerable<Command> GetCommands(ExecutionContext executionContext,
                CommandContext commandContext)
            {
                var defaultValue = Enumerable.Empty<Command>();

                Func<IEnumerable<Command>> f = () => Service.GetCommands(executionContext, commandContext);
                return CatchExceptions(f, defaultValue);
            }

            public IEnumerable<Command> GetRootNodeCommands(ExecutionContext executionContext,
                CommandContext commandContext)
            {
                var defaultValue = Enumerable.Empty<Command>();

                Func<IEnumerable<Command>> f = () => Service.GetRootNodeCommands(executionContext, commandContext);
                return CatchExceptions(f, defaultValue);
            }

            public CommandResult ExecuteCommand(ExecutionContext context, Command command,
                CommandContext commandContext)
            {
                Func<CommandResult> f = () =>
                    Service.ExecuteCommand(context, command, commandContext);

                return CatchExceptions(f);
            }

            public CommandResult Rename(ExecutionContext executionContext, ItemId itemToRename,
                string newName, bool allowOpenFileOverride)
            {
                Func<CommandResult> f = () 
                    => Service.Rename(executionContext, itemToRename, newName, allowOpenFileOverride);

                return CatchExceptions(f);
            }

            public byte[] GetThumbnailBytes(ExecutionContext context, Guid dataSourceInstanceId, ItemId itemId, int maximumSizeInPixels)
            {
                // Calls the service's legacy thumbnail method, but the log still names
                // GetThumbnailBytes because the caller name is recorded.
                Func<byte[]> f = () => Service.GetThumbnailBytesLegacy(context, dataSourceInstanceId, itemId, maximumSizeInPixels);

                return CatchExceptions(f);
            }

            public void PrepareItemForOpen(ExecutionContext executionContext, Guid dataSourceInstanceId,
                string relativePath)
            {
                Action a = () => Service.PrepareItemForOpen(executionContext, dataSourceInstanceId, relativePath);
                CatchExceptions(a);
            }

            public DropEffect CanDropFilesOnContainer(ExecutionContext executionContext,
                DropEffect allowedDropEffect,
                ClipboardDataObject clipboardData,
                ItemId itemId)
            {
                Func<DropEffect> f = () => Service.CanDropFilesOnContainer(executionContext, allowedDropEffect,
                    clipboardData, itemId);

                // default(DropEffect) is returned when the service throws.
                return CatchExceptions(f, default);
            }

            public void DropFilesOnContainer(ExecutionContext executionContext,
                DropEffect allowedDropEffect, 
                ClipboardDataObject clipboardData,
                ItemId itemId)
            {
                Action a = () => Service.DropFilesOnContainer(executionContext, allowedDropEffect, clipboardData,
                    itemId);

                CatchExceptions(a);
            }

            /// <summary>
            /// CallerMemberName records the public wrapper method, so log lines name the service
            /// operation that failed.
            /// </summary>
            [return: MaybeNull]
            private T CatchExceptions<T>(Func<T> f, [AllowNull] T defaultReturn = default, [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
            {
                return CatchExceptions(f, out _, defaultReturn, callerMemberName);
            }

            /// <summary>
            /// Catches every exception thrown by f(), logs it, exposes it through the out parameter
            /// and returns defaultReturn; only the call itself is guarded, not later enumeration of
            /// a lazy result.
            /// </summary>
            [return: MaybeNull]
            private T CatchExceptions<T>(Func<T> f, out Exception exception, [AllowNull] T defaultReturn = default, [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
            {
                exception = null;
                try
                {
                    return f();
                }
                catch (Exception e)
                {
                    LogException(e, callerMemberName);
                    exception = e;
                    return defaultReturn;
                }
            }

            /// <summary>
            /// Adapts an Action to the Func overload; the bool is discarded, and callerMemberName
            /// is passed on explicitly so the log names the wrapper method rather than
            /// CatchExceptions.
            /// </summary>
            private void CatchExceptions(Action a, [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
            {
                Func<bool> f = () =>
                {
                    a();
                    return true;
                };
                CatchExceptions(f, defaultReturn: false, callerMemberName);
            }

            /// <summary>
            /// {0} becomes the method name, while the doubled braces survive string.Format as
            /// literal {Exception} and {ExceptionStackTrace} for the logger, which receives the
            /// exception and its stack trace as the following arguments.
            /// </summary>
            private static string _logFormatErrorMessage =
                "ShellHostApplication: DesktopConnectorService.{0} threw: {{Exception}} {{ExceptionStackTrace}}";

            private void LogException(Exception ex, string methodName)
            {
                // Formatted with the invariant culture, so the message text does not depend on the
                // current culture.
                var message = string.Format(System.Globalization.CultureInfo.InvariantCulture, _logFormatErrorMessage, methodName);
                Logger.Log(LogType.Error, message, ex, ex.StackTrace);
            }
        }

    }
}
