using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsPropertySystem;
using callback.ShellBoost.Core.WindowsShell;
using WindowsPropertySystem = callback.ShellBoost.Core.WindowsPropertySystem;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.NamespaceExtension.Contracts;
using Melvitia.VirtualFileSystem.Shell.Interfaces;
using Melvitia.VirtualFileSystem.Shell.ShellProperties;
using Melvitia.VirtualFileSystem.Contracts;
using Vanara.PInvoke;

namespace Melvitia.VirtualFileSystem.Shell
{
    /// <summary>
    /// Represents a folder in the shell.
    /// </summary>
    internal sealed class VfsShellFolder : ShellFolder
    {
        #region Fields
        /// <summary>
        /// The host-app provider supplies the ShellItems that EnumItems and GetItem return; this
        /// folder only caches them.
        /// </summary>
        private readonly IShellItemFromHostAppProvider _shellItemProvider;
        private readonly IShellPropertyMapper _propertyMapper;
        private readonly IPropertyValueProvider _propertyValueProvider;
        private readonly IVfsItemComparer _itemComparer;
        private readonly IVfsShellItemCache _cache;
        private readonly IDragDropHandler _dragDropHandler;
        private readonly VfsShellItem _item;
        private readonly IMountedDrive _drive;
        private readonly IFileSystemOutOfProcess _fileSystemOutOfProcess;
        private readonly IMenuFacilitator _menuFacilitator;
        private bool _inTreeView;
        private const int _maxFolderNameLength = 260;
        // Defines special characters that are NOT valid on the AEC file system, or supported in generic NTFS.
        private const string InvalidCharacters = @"<>:""/\|?*";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a <see cref="VfsShellFolder"/> representing the Virtualization's Root Folder.
        /// </summary>
        /// <param name="idList">Parent <see cref="ShellItemIdList"/>.</param>
        /// <param name="nseOptions">Hosting Application's Namespace options.</param>
        /// <param name="shellItemProvider">Provider that retrieves the hosting applications <see cref="ShellItem"/>s.</param>
        public VfsShellFolder(
            ShellItemIdList idList,
            INseOptions nseOptions,
            IShellItemFromHostAppProvider shellItemProvider,
            IShellPropertyMapper propertyMapper,
            IPropertyValueProvider propertyValueProvider,
            IVfsItemComparer itemComparer,
            IVfsShellItemCache cache,
            IMountedDrive drive,
            IFileSystemOutOfProcess fileSystemOutOfProcess,
            IDragDropHandler dragDropHandler,
            IMenuFacilitator menuFacilitator)
            : base(idList)
        {
            Check.IsNotNull(nseOptions, nameof(nseOptions));
            Check.IsNotNull(shellItemProvider, nameof(shellItemProvider));
            Check.IsNotNull(propertyMapper, nameof(propertyMapper));
            Check.IsNotNull(propertyValueProvider, nameof(propertyValueProvider));
            Check.IsNotNull(itemComparer, nameof(itemComparer));
            Check.IsNotNull(cache, nameof(cache));
            Check.IsNotNull(drive, nameof(drive));
            Check.IsNotNull(fileSystemOutOfProcess, nameof(fileSystemOutOfProcess));
            Check.IsNotNull(dragDropHandler, nameof(dragDropHandler));
            Check.IsNotNull(menuFacilitator, nameof(menuFacilitator));

            _shellItemProvider = shellItemProvider;
            _propertyMapper = propertyMapper;
            _propertyValueProvider = propertyValueProvider;
            _itemComparer = itemComparer;
            _cache = cache;
            _drive = drive;
            _fileSystemOutOfProcess = fileSystemOutOfProcess;
            _dragDropHandler = dragDropHandler;
            _menuFacilitator = menuFacilitator;

            FolderPath workspacePath = nseOptions.WorkspaceLocation;
            // Path.Combine with a single argument returns it unchanged, so the root folder's path
            // is the workspace location as configured.
            FileSystemPath = Path.Combine(workspacePath);

            // Only the root passes true, so it offers the mapper's default properties while
            // subfolders offer every property the mapper makes available.
            ConfigureColumns(true);
        }

        /// <summary>
        /// Initializes a subfolder of the VFS.
        /// </summary>
        public VfsShellFolder(
            ShellFolder parent,
            VfsShellItem item,
            IShellItemFromHostAppProvider shellItemProvider,
            IShellPropertyMapper propertyMapper,
            IPropertyValueProvider propertyValueProvider,
            IVfsItemComparer itemComparer,
            IVfsShellItemCache cache,
            IMountedDrive drive, 
            IFileSystemOutOfProcess fileSystemOutOfProcess,
            IDragDropHandler dragDropHandler,
            IMenuFacilitator menuFacilitator)
            : base(parent, item.Info.ToShellItemId())
        {
            Check.IsNotNull(item, nameof(item));
            Check.IsNotNull(shellItemProvider, nameof(shellItemProvider));
            Check.IsNotNull(propertyMapper, nameof(propertyMapper));
            Check.IsNotNull(propertyValueProvider, nameof(propertyValueProvider));
            Check.IsNotNull(itemComparer, nameof(itemComparer));
            Check.IsNotNull(cache, nameof(cache));
            Check.IsNotNull(drive, nameof(drive));
            Check.IsNotNull(fileSystemOutOfProcess, nameof(fileSystemOutOfProcess));
            Check.IsNotNull(dragDropHandler, nameof(dragDropHandler));
            Check.IsNotNull(menuFacilitator, nameof(menuFacilitator));

            _item = item;
            _shellItemProvider = shellItemProvider;
            _propertyMapper = propertyMapper;
            _propertyValueProvider = propertyValueProvider;
            _itemComparer = itemComparer;
            _cache = cache;
            _drive = drive;
            _fileSystemOutOfProcess = fileSystemOutOfProcess;
            _dragDropHandler = dragDropHandler;
            _menuFacilitator = menuFacilitator;

            // A subfolder's path is always its parent's path plus its own name, so renaming a
            // parent changes the path of every folder created under it afterwards.
            FileSystemPath = Path.Combine(parent.FileSystemPath, item.Info.Name.Value);

            // Properties are set before the columns are configured, so the folder already carries
            // its values by the time the columns that show them are added.
            VfsShellItemCommon.AddPropertiesToShellItem(_propertyMapper, _item, SetPropertyValue);
            ConfigureColumns();
        }
        #endregion

        #region Private Helpers

        /// <summary>
        /// Every column except the item name is removed first, so running this again rebuilds the
        /// column set rather than adding duplicate columns.
        /// </summary>
        private void ConfigureColumns(bool isRootFolder = false)
        {
            // Define by default the columns we want to display.
            // This overrides any existing column configuration.
            Columns.Where(i => !i.PropertyKey.CanonicalName.Equals("System.ItemNameDisplay", StringComparison.OrdinalIgnoreCase)).ToArray()
                .ForEach(c =>
                {
                    RemoveColumn(c);
                    return;
                });

            // The storage provider status column is added before the mapped properties, so it
            // always comes first after the name and is shown by default.
            AddColumn(WindowsPropertySystem.System.StorageProviderUIStatus, SHCOLSTATE.ONBYDEFAULT);

            IEnumerable<PropertyDefinition> propertiesToAdd = isRootFolder
                ? _propertyMapper.GetDefaultProperties()
                : _propertyMapper.PropertyDefinitionsToMakeAvailable;

            propertiesToAdd
                .ForEach(p =>
                {
                    PropertyDescription? pd = _propertyMapper.GetApiDescription(p);

                    // A property the mapper cannot describe to the shell is skipped and gets no
                    // column.
                    if (pd is null)
                    {
                        return;
                    }

                    SHCOLSTATE shellColumnState = pd.ColumnState;

                    // The drive settings can switch a column on by default on top of the state the
                    // mapper gives it; the flag is added to that state, not put in its place.
                    if (_drive.Settings.PropertySettings.DefaultNsePropertyDefinitions.Contains(p.Id))
                    {
                        shellColumnState |= SHCOLSTATE.ONBYDEFAULT;
                    }

                    AddColumn(pd.PropertyKey, shellColumnState);
                });
        }
        #endregion

        #region Read Operations

        public override bool TryGetPropertyValue(PropertyKey key, out object? value)
        {
            // The provider answers first; the base implementation is asked only when the provider
            // reports the key as unknown.
            return _propertyValueProvider.TryGetPropertyValue(key, out value, this.FileSystemPath.ToFileSystemPath(), _item) || base.TryGetPropertyValue(key, out value);
        }

        /// <summary>
        /// Used by Explorer to order when sorting in Explorer.
        /// </summary>
        protected override bool TryCompare(ShellItem other, ShellFolderColumn column, out CompareIdReturnValue value)
        {
            // Falls back to the base comparison only when the item comparer reports it did not
            // handle this column.
            return _itemComparer.TryCompare(this, other, column, out value) || base.TryCompare(other, column, out value);
        }

        /// <summary>
        /// Used when File Explorer retrieves the folder contents.
        /// </summary>
        /// <param name="options">
        /// Options to be used when enumerating the items in the folder. These would be include folders, Non-folder objects, show hidden files, etc. The return items in the enumeration should be determined by examining the desired enumeration options contained in this parameter.
        /// Typically these options don’t have to be examined. When calling _shellFolder.CreateViewObject” a ISFolderView object is returned. Behind the scene there is a ISFolderView.EnumObjects function. You can traverse this function to find the options that is being called.
        /// </param>
        /// <returns>An enumeration of <see cref="ShellItem"/>s contained in the <see cref="ShellFolder"/></returns>
        public override IEnumerable<ShellItem> EnumItems(SHCONTF options)
        {
            // Only an enumeration that includes non-folders clears the cache and asks for fresh
            // contents; a folders-only enumeration, as for the tree view, may be served from
            // cached data.
            bool refreshContents = (options & SHCONTF.NONFOLDERS) == SHCONTF.NONFOLDERS;

            if (refreshContents)
            {
                // This clears the whole shared cache, not only this folder's entries.
                _cache.Clear();
            }

            // The items are enumerated once to fill the cache and again by the caller, so the
            // provider's result must be safe to enumerate more than once.
            IEnumerable<ShellItem> items = _shellItemProvider.GetItemsUnderFolder(this, !refreshContents);

            items.ForEach(item =>
            {
                _cache.AddItemToCache(item.IdList, item);
            });

            return items;
        }

        /// <summary>
        /// Called to retrieve a <see cref="ShellItem"/> in the <see cref="ShellFolder"/>.
        /// Useful when overriding the default <see cref="ShellItem"/> for given item.
        /// </summary>
        /// <param name="id">ShellItemId of item to look up within Folder.</param>
        /// <returns>Returns a specific item within the folder.</returns>
        public override ShellItem? GetItem(ShellItemId id)
        {
            // Only IDs built from a string key carry a name; any other ID is not an item of this
            // folder.
            string? displayName = VfsShellItemCommon.ItemNameForShellItemId(id);

            if (displayName is null)
            {
                return null;
            }

            return GetItem(displayName);
        }

        /// <inheritdoc />
        protected override ShellItem? GetItem(string displayName)
        {
            // Create a relative ShellItemIdList from the  current ShellFolder ShellItemIdList and relative path.
            var relativeIdList = ShellUtilities.GetIdListWithoutParsing(base.IdList, displayName.ToRelativePath());

            // A cached entry can hold null, and it is returned as it is, so a name that was looked
            // up once and not found stays not found until the cache is cleared.
            if (_cache.TryGetItemFromCache(relativeIdList, out ShellItem? item))
            {
                return item;
            }

            string fileSystemItemPath = Path.Combine(FileSystemPath, displayName);

            // Called by Windows Explorer to retrieve an item by name.
            ShellItem? result = _shellItemProvider.GetIndividualItem(this, fileSystemItemPath);

            // A null result is cached too, which saves Explorer from asking the provider again for
            // a name that does not exist.
            _cache.AddItemToCache(relativeIdList, result);

            return result;
        }

        /// <summary>
        /// Called by Windows Explorer to let look up items within a folder under the Explorer Namespace.
        /// </summary>
        /// <param name="displayName">Relative name of the item to retrieve from a Shell folder.</param>
        /// <param name="relativeIdList">Outputs the relative IDList of the ShellItem that is queried.</param>
        public override ShellItem? ParseItem(string displayName, out ShellItemIdList? relativeIdList)
        {
            relativeIdList = null;

            // We don't accept a full path as an input to this.
            if (Path.IsPathRooted(displayName))
            {
                return null;
            }

            RelativePath relativePath = DisplayNameToRelativePath(displayName);

            // Create an ID List from the relative path.
            relativeIdList = ShellUtilities.GetRelativeIdListWithoutParsing(relativePath);

            // The cache is keyed on the full ID list, so the relative list is appended to a copy
            // of this folder's list and the folder's own list stays unchanged.
            var combinedIdList = IdList.Clone();
            combinedIdList.AddRange(new ShellItemIdList(relativeIdList.ToArray()));

            _cache.TryGetItemFromCache(combinedIdList, out ShellItem? shellItem);

            if (shellItem is null)
            {
                shellItem = GetItem(this, relativeIdList);
            }

            return shellItem;
        }

        private ShellItem? GetItem(ShellFolder from, ShellItemIdList relativeIdList)
        {
            // A list with one entry returns null, and a list with two returns the item for the
            // first entry, so the walk treats the last entry as a terminator and never resolves it
            // on its own.
            if (relativeIdList.Count == 1)
            {
                return null;
            }

            ShellItem item = from.GetItem(relativeIdList[0]);

            if (relativeIdList.Count == 2)
            {
                return item;
            }

            if (item is not ShellFolder subFolder)
            {
                return null;
            }

            // Each step drops the first entry and goes down one level into the subfolder, until
            // two entries are left.
            var remainingIdList = new ShellItemIdList(relativeIdList.Skip(1));

            return GetItem(subFolder, remainingIdList);
        }

        private static RelativePath DisplayNameToRelativePath(string displayName) => new(displayName);
        #endregion

        #region Context Menus

        protected override bool ShowDefaultContextMenu(nint hwndOwner, IReadOnlyList<ShellItem> items)
        {
            string? windowClass = WindowsUtilities.GetWindowClass(hwndOwner);
            // ShouldRetrieveMenus reads this flag later to tell a tree-view menu from a list-view
            // menu, so it has to be set before the base class builds the menu.
            _inTreeView = windowClass == "SysTreeView32";
            return base.ShowDefaultContextMenu(hwndOwner, items);
        }

        /// <inheritdoc/>
        protected override bool MapContextMenuCommand(ShellFolder folder, nint hwndOwner, string command,
            ref int inputId)
        {
            if (command == "newfolder")
            {
                // The folder is created here, and the base mapping still runs afterwards.
                CreateNewFolder(folder);
            }

            return base.MapContextMenuCommand(folder, hwndOwner, command, ref inputId);
        }

        /// <summary>
        /// Creates a new folder with "New Folder" renaming as necessary and selects and renames the new folder via the context menu.
        /// </summary>
        /// <param name="folder">The parent path of the new folder.</param>
        private void CreateNewFolder(ShellFolder folder)
        {
            var newFolderName = new StringBuilder(_maxFolderNameLength);

            // The name is unique within the folder the menu was opened on, but the folder is
            // created under this folder's path, so the two paths must be the same.
            _ = Shell32.PathYetAnotherMakeUniqueName(newFolderName, folder!.FileSystemPath, "New folder", "New folder");

            string name = newFolderName.ToString();

            string targetPath = Path.Combine(this.FileSystemPath, name);

            _fileSystemOutOfProcess.CreateDirectory(new FolderPath(targetPath));

            // This is not awaited, so the menu returns at once while the view is searched for the
            // new folder.
            _ = this.SelectAndEdit(name).ConfigureAwait(false);
        }

        /// <summary>
        /// Selects and edits the new item that's added to the Windows Explorer view.
        /// Retries for a limited time until an item matching <paramref name="name"/> is found.
        /// </summary>
        /// <param name="name">The file or folder name that has been added to Windows Explorer.</param>
        private async Task SelectAndEdit(string name)
        {
            if (await ShellContext.Current.GetShellBoostViewAsync(this) is not View view)
            {
                return;
            }

            if (view?.FolderView is not null)
            {
                int index = -1;
                int attempts = 0;

                while (true)
                {
                    index = view.FolderView.GetItemIndex(i => i.SIGDN_NORMALDISPLAY.EqualsIgnoreCase(name),
                        SVGIO.FLAG_VIEWORDER, false);

                    // The check comes before the sleep and the count, so the view is searched up
                    // to 52 times with about 100 ms between tries, roughly five seconds in all.
                    if (index >= 0 || attempts > 50)
                        break;

                    // Wait for a bit to let the recently added item appear.
                    Thread.Sleep(100);
                    attempts++;
                }

                if (index >= 0)
                {
                    // Clearing the selection first makes the new folder the only selected item
                    // when its name is put into edit mode.
                    view.FolderView.DeselectAllItems(false);
                    view.FolderView.SelectItem(index,
                        SVSIF.SELECT | SVSIF.EDIT, false);
                }
            }
        }

        protected override void MergeContextMenuTop(ShellFolder folder, IReadOnlyList<ShellItem> items,
            ShellMenu existingMenu, ShellMenu appendMenu)
        {
            if (!ShouldRetrieveMenus(existingMenu.Flags, items))
            {
                return;
            }

            appendMenu.AddInvokeItemHandler(OnShellMenuItemInvoke);

            // With an empty selection the invoke handler is still registered, but no custom
            // commands are added.
            if (items.Any())
            {
                GetContextMenus(appendMenu, items);
            }

            base.MergeContextMenuTop(folder, items, existingMenu, appendMenu);
        }

        private async void OnShellMenuItemInvoke(object? sender, ShellMenuInvokeEventArgs e)
        {
            // avoid cancel since that was causing an exception when this was finished if the user
            // decided to cancel.  In most cases it was already done but the cancellation happened
            // anyway causing an exception.   The only reason to cancel would be if explorer hangs
            // which is unlikely since the action still happens after removing the context menu.
            await OnShellMenuItemInvokeAsync(sender, e, CancellationToken.None).ConfigureAwait(false);
        }

        /// <summary>
        /// Invokes the command associated with the selected <see cref="ShellMenuItem"/>.
        /// </summary>
        internal async Task OnShellMenuItemInvokeAsync(object? c, ShellMenuInvokeEventArgs e, CancellationToken ct)
        {
            if (e.MenuItem?.Tag is not null)
            {
                await ExecuteCommandAsync(e.MenuItem.Tag.ToString(), e, ct).ConfigureAwait(false);
            }
        }

        private async Task ExecuteCommandAsync(string? commandID, ShellMenuInvokeEventArgs e, CancellationToken ct)
        {
            IEnumerable<FileSystemPath>? paths = GetFileSystemPathsFromSelectedItems(e.Items);

            // Commands run only for VFS files and folders; a selection with none of these does
            // nothing, and the view is not refreshed.
            if (paths is not null && paths.Any())
            {
                await _menuFacilitator.TryExecuteCommandAsync(commandID, paths, ct).ConfigureAwait(false);
                // Refreshes the view after the command has finished, since it may have changed
                // items on disk.
                NotifyUpdate();
            }
        }

        private static bool IsFlagSet(CMF flag, CMF test)
        {
            return (flag & test) == test;
        }

        private bool ShouldRetrieveMenus(CMF flags, IReadOnlyList<ShellItem> selectionSet)
        {
            // An empty selection, as when the background of the folder is right-clicked, always
            // gets the menus.
            if (!selectionSet.Any())
            {
                return true;
            }

            // Don't show the context menus on drives, whose context menus are system reserved
            if (selectionSet.Count == 1 && selectionSet[0] is ShellFolder && IsFlagSet(flags, CMF.DEFAULTONLY))
            {
                return false;
            }

            // TreeView
            if (_inTreeView && IsFlagSet(flags, CMF.EXPLORE))
            {
                return true;
            }

            // ListView
            if (!_inTreeView)
            {
                if (IsFlagSet(flags, CMF.ITEMMENU) || IsFlagSet(flags, CMF.OPTIMIZEFORINVOKE))
                {
                    return true;
                }
            }

            return false;
        }

        private static IEnumerable<FileSystemPath> GetFileSystemPathsFromSelectedItems(IReadOnlyList<ShellItem> selectedItems)
        {
            var paths = new List<string>();

            // Folders are listed before files whatever order they were selected in, and items of
            // any other type are left out.
            foreach (VfsShellFolder folder in selectedItems.OfType<VfsShellFolder>())
            {
                paths.Add(folder.FileSystemPath);
            }

            foreach (VfsShellFile file in selectedItems.OfType<VfsShellFile>())
            {
                paths.Add(file.FileSystemPath);
            }

            return paths.Select(x => new FileSystemPath(x));
        }

        private void GetContextMenus(ShellMenu appendMenu, IReadOnlyList<ShellItem> selectedItems)
        {
            IEnumerable<FileSystemPath> assets = GetFileSystemPathsFromSelectedItems(selectedItems);

            // Each option becomes a menu item whose Tag is read back as the command ID when the
            // item is invoked.
            foreach (IMenuOption menu in _menuFacilitator.GetMenus(assets))
            {
                ShellMenuItem item = menu.ToCBFSShellMenu(appendMenu);
                appendMenu.Items.Add(item);
            }
        }

        #endregion

        protected override void OnGetNameValidCharactersEvent(object sender, GetNameValidCharactersEventArgs e)
        {
            e.InvalidCharacters = InvalidCharacters;
        }

        protected override void OnGetNameMaxLengthEvent(object sender, GetNameMaxLengthEventArgs e)
        {
            // Names for new and renamed items use the same 260 character limit as the new-folder
            // buffer.
            e.MaxLength = _maxFolderNameLength;
        }

        protected override void OnDragDropTarget(DragDropTargetEventArgs e)
        {
            // Drops are handled for this folder's own path, so anything dropped lands in this
            // folder.
            _dragDropHandler.OnDragDropTarget(new DragDropEventArgs(e), FileSystemPath);
        }
    }
}
