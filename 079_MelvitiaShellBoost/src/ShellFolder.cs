/*
 * Presents a host application's item tree as a ShellBoost shell folder. Each constructor wraps one
 * host item: the host's root folder, or a given child item. It then runs shared setup that copies
 * capabilities, columns, properties and attributes onto the base folder. Child enumeration and
 * name and id lookups go to the host application, and their results are stored in a server-wide
 * item cache keyed by id lists. Context menus are built from host menu descriptions;
 * ShowDefaultContextMenu records whether the request came from the tree view, and
 * MergeContextMenuTop and the invoke handlers read that flag later. Menu commands, renames,
 * clipboard copy and paste, and file-dialog OK events are forwarded to the host. Shell queries
 * about items that don't exist yet go to one of two nested parsers, chosen by whether file-system
 * attributes are in use.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Utilities;
using System.IO;
using  System.Windows.Forms;    //add System.Windows.Forms to the References.
using callback.ShellBoost.Core.WindowsShell;
using callback.ShellBoost.Core.WindowsPropertySystem;
using Autodesk.Common;
using Autodesk.Common.Logging;
using ILogger = Autodesk.Common.Logging.ILogger;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Shell;
using Melvitia.Common.Contracts.Shell.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.Exceptions;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Melvitia.ShellBoost.Currency;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using IShellItem = Melvitia.Common.Contracts.Shell.Interfaces.IShellItem;


namespace Melvitia.ShellBoost
{
    /// <summary>
    /// Implements shell functionality built into file and folder structures
    /// </summary>
    internal class ShellFolder : global::callback.ShellBoost.Core.ShellFolder, IMelvitiaShellItem, IShellItemEnumerator
    {
        /// <summary>
        /// HRESULT values written back to event args; OnRename sets E_FAIL so the shell learns the
        /// host refused the rename.
        /// </summary>
        private const int S_OK = 0;
        private const int E_FAIL = unchecked((int)0x80004005);

        /// <summary>
        /// Supplies the host application, logger, workspace location and the command and property
        /// mappers; every host call builds its execution context from it.
        /// </summary>
        private readonly ShellServerApplicationContext _serverContext;
        /// <summary>
        /// The host item this folder stands for. Each constructor sets it before
        /// CommonCtorInitialization runs, because that method reads its capabilities and paths.
        /// </summary>
        private readonly IShellItem _item;
        /// <summary>
        /// Chosen once in CommonCtorInitialization: a working parser when file-system attributes
        /// are used, otherwise one that declines every request.
        /// </summary>
        private readonly INonExistentItemParser _nonExistantItemParser;
        /// <summary>
        /// Written by ShowDefaultContextMenu from the owner window class and read by
        /// MergeContextMenuTop and ShouldRetrieveMenus. A menu built without passing through
        /// ShowDefaultContextMenu sees whatever value the last call left.
        /// </summary>
        private bool _inTreeView;

        /// <summary>
        /// Passed to ShellItemCommon.TryCompare as the string comparer when the view sorts by a
        /// column.
        /// </summary>
        private readonly IComparer<string> _shellComparer = new LogicalStringComparer();

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellFolder"/> class.
        ///
        /// This constructor is for the root folder since it hte root doesn't have a displayName
        /// the root is of limited use.
        /// </summary>
        /// <param name="displayName">Name of the display.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="serverContext">The server context.</param>
        /// <param name="idList">The identifier list.</param>
        internal ShellFolder(string displayName, ShellFolder parent, ShellServerApplicationContext serverContext, ShellItemIdList idList) : base(parent, idList[0])
        {
            // Throws before any host call when the context is missing. The base receives the
            // parent and only the first id of idList.
            Check.IsNotNull(serverContext, nameof(serverContext));

            _serverContext = serverContext;
            IShellExecutionContext context = ShellItemCommon.CreateExecutionContext(_serverContext);
            // The wrapped item is always the host's root folder, whatever idList holds.
            IShellItem rootItem = serverContext.HostApplication.GetRootFolder(context);

            // Throws when the host returns no root, so _item is never null after construction.
            _item = rootItem.GetNonNullOrThrow(nameof(rootItem), ".ctor");

            // Must follow the _item assignment, since the shared setup reads the item's flags,
            // dates and relative path.
            var itemInitializationResult = CommonCtorInitialization();
            _nonExistantItemParser = itemInitializationResult.Item1;
            FullDisplayName = itemInitializationResult.Item2;

            // Assigned after the shared setup, so the shown name is the caller's, while
            // FullDisplayName stays the workspace-combined path.
            DisplayName = displayName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellFolder"/> class.
        ///
        /// This constructor is for the root folder
        /// </summary>
        /// <param name="serverContext">The server context.</param>
        /// <param name="idList">The identifier list.</param>
        public ShellFolder(ShellServerApplicationContext serverContext, ShellItemIdList idList) : base(idList)
        {
            // Root variant: the whole idList goes to the base, and the host root folder becomes
            // the wrapped item as in the constructor above.
            Check.IsNotNull(serverContext, nameof(serverContext));
            _serverContext = serverContext;

            IShellExecutionContext context = ShellItemCommon.CreateExecutionContext(_serverContext);
            IShellItem rootItem = serverContext.HostApplication.GetRootFolder(context);

            _item = rootItem.GetNonNullOrThrow(nameof(rootItem), ".ctor");

            var itemInitializationResult = CommonCtorInitialization();
            _nonExistantItemParser = itemInitializationResult.Item1;
            FullDisplayName = itemInitializationResult.Item2;
        }

        /// <summary>
        /// Builds a folder for a child host item under an existing shell folder; the base id comes
        /// from the item through ShellItemCommon.ToShellItemId. Only this constructor marks the
        /// folder as a drop target, adds SFGAO_FILESYSANCESTOR, may attach a thumbnail and clears
        /// SFGAO_BROWSABLE.
        /// </summary>
        public ShellFolder(
            ShellServerApplicationContext serverContext,
            global::callback.ShellBoost.Core.ShellFolder shellParent, 
            IShellItem item) :
                base(shellParent, ShellItemCommon.ToShellItemId(item))
        {
            Check.IsNotNull(serverContext, nameof(serverContext));
            Check.IsNotNull(item, nameof(item));

            _serverContext = serverContext;
            _item = item;

            var itemInitializationResult = CommonCtorInitialization();
            _nonExistantItemParser = itemInitializationResult.Item1;
            FullDisplayName = itemInitializationResult.Item2;

            // Lets Explorer drop items onto this folder.
            IsDropTarget = true;

            // SFGAO_FILESYSANCESTOR tells the shell the folder can contain file-system items,
            // which file pickers use to decide whether to show it.
            Attributes |= SFGAO.SFGAO_FILESYSANCESTOR;

            // The null-conditional chain covers a missing icon or path; a thumbnail is created
            // only when the icon's full path is non-empty.
            if (!string.IsNullOrEmpty(item.Icon?.FullPath?.Value))
            {
                Thumbnail = new ShellThumbnail(_serverContext, item);
            }

            // Cleared after every other attribute change in this constructor, so no earlier step
            // can turn it back on.
            Attributes &= ~SFGAO.SFGAO_BROWSABLE;
        }

        /// <summary>
        /// Returns the parser and the full path as a tuple so that each constructor can assign the
        /// readonly field and the get-only FullDisplayName. As side effects it sets capability
        /// flags, dates, columns, properties and attributes on the base folder.
        /// </summary>
        private (INonExistentItemParser, string) CommonCtorInitialization()
        {
            bool useFileSystemAttributes = ShellUtilities.ShouldUseFileSystemAttributes();

            // The parser receives _item.CanCreate, so it refuses to create new names in folders
            // where the host forbids creation.
            INonExistentItemParser itemParser = useFileSystemAttributes ? new NonExistentItemParser(_item.CanCreate) : new NoOpNonExistentItemParser();

            // Copy is always allowed and linking never is; rename, delete and move follow the host
            // item.
            CanCopy = true;
            CanRename = _item.CanRename;
            CanDelete = _item.CanDelete;
            CanMove = _item.CanMove;

            DateModified = _item.DateModified;
            DateCreated = _item.DateCreated;

            CanLink = false;

            // Rebuilds the column set from the property mapper before the host's property values
            // are copied in through SetPropertyValue.
            ConfigureColumns();

            ShellItemCommon.AddPropertiesToShellItem(_serverContext, _item, SetPropertyValue);

            // For example, workspace "C:\Work" and a relative path that converts to
            // "Designs\Part1" give "C:\Work\Designs\Part1". The result becomes FullDisplayName,
            // and also FileSystemPath in file-system mode.
            string fullDisplayName = Path.Combine(_serverContext.WorkspaceLocation.Value, new FileRelativePath(_item.RelativePath));

            if (_item.CanCreate)
            {
                // SFGAO_STORAGE is added only when the host lets items be created here.
                Attributes |= SFGAO.SFGAO_STORAGE;
            }

            // Only in file-system mode does the folder claim SFGAO_FILESYSTEM and expose the
            // workspace path as its file-system path.
            if (useFileSystemAttributes)
            {
                Attributes |= SFGAO.SFGAO_FILESYSTEM;
                FileSystemPath = fullDisplayName;
            }

            return (itemParser, fullDisplayName);
        }

        /// <summary>
        /// Throws InvalidOperationException when the hosting server is of another type; every cache
        /// access goes through here.
        /// </summary>
        private ShellServer ShellServer => FolderServer as ShellServer ?? throw new InvalidOperationException($"{nameof(FolderServer)} is expected to be of type {nameof(Melvitia)}.Shellboost.{nameof(ShellServer)}");

        /// <summary>
        /// The cache belongs to the server, so every folder served by it shares the same
        /// id-list-keyed entries.
        /// </summary>
        private Interfaces.IShellItemCache ItemCache => ShellServer.ItemCache;

        private ILogger Logger => _serverContext.Logger;

        public IShellItem Item => _item;

        /// <summary>
        /// Every property is reported read-only to the shell.
        /// </summary>
        public override bool IsPropertyWritable(PropertyKey key) => false;

        public override string FullDisplayName { get; }

        /// <summary>
        /// Reads the children from the host and caches each one. Clearing happens only when
        /// non-folders are requested, so a full listing refreshes the cache while a folders-only
        /// listing, such as the navigation tree's, leaves it in place.
        /// </summary>
        public IEnumerable<global::callback.ShellBoost.Core.ShellItem> EnumItems(ShellItemEnumerationOptions options)
        {
            bool filesRequested = (options.Types & ShellItemEnumerationOptions.Options.NonFolders) == ShellItemEnumerationOptions.Options.NonFolders;

            if (filesRequested)
            {
                ItemCache.Clear();
            }

            // shellItemsOnly is the inverse of filesRequested, so the host may skip files for a
            // folders-only request.
            GetChildrenResponse response = _serverContext.HostApplication.GetChildren(ShellItemCommon.CreateExecutionContext(_serverContext, options.Hwnd), _item, shellItemsOnly: !filesRequested);

            // Filters again, so that a folders-only request yields folders even if the host also
            // returned files.
            global::callback.ShellBoost.Core.ShellItem[] items = response.IShellItems.Where(item => filesRequested || item.IsFolder).Select(c => ShellItemCommon.ToShellBoostItem(c, _serverContext, this)).ToArray();

            // With no items, the view's empty-folder text is set to the host's message, or to an
            // empty string when the host gives none.
            if (!items.Any())
            {
                string emptyFolderMessage = response?.EmptyFolderMessage ?? "";
                SetFolderViewEmptyText(emptyFolderMessage, Logger);
            }

            // Caches each returned item under its id list so that later GetItem and ParseItem
            // calls for the same child are served without asking the host.
            items.ForEach(r=>  ItemCache.AddItemToCache(r.IdList, r));

            return items;
        }

        /// <summary>
        /// Turns off the base file-system property lookup; values come only from what
        /// SetPropertyValue stored during setup.
        /// </summary>
        protected override bool TryGetFileSystemValue(PropertyKey key, out object value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Resolves a name typed or passed to this folder. A rooted path returns null with a null
        /// id list. A relative name is looked up through the cache, and the id list is built only
        /// when an item was found.
        /// </summary>
        public override global::callback.ShellBoost.Core.ShellItem ParseItem(string displayName, out ShellItemIdList relativeIdList)
        {
            relativeIdList = null;

            if (Path.IsPathRooted(displayName))
            {
                return null;
            }

            RelativePath relativePath = DisplayNameToRelativePath(displayName);

            global::callback.ShellBoost.Core.ShellItem item = GetItemUsingCache(relativePath);
            relativeIdList = item is not null ? ShellUtilities.GetRelativeIdListWithoutParsing(relativePath) : null;

            return item;
        }

        /// <summary>
        /// Turns the id into an item name and looks it up relative to this folder; an id without a
        /// readable name returns null.
        /// </summary>
        public override global::callback.ShellBoost.Core.ShellItem GetItem(ShellItemId id)
        {
            string itemName = ShellItemCommon.ItemNameForShellItemId(id);

            if (itemName is null)
            {
                return null;
            }

            RelativePath relativePath = DisplayNameToRelativePath(itemName);

            return GetItemUsingCache(relativePath);
        }

        protected override global::callback.ShellBoost.Core.ShellItem GetItem(string displayName)
        {
            RelativePath relativePath = DisplayNameToRelativePath(displayName);

            return GetItemUsingCache(relativePath);
        }

        public override bool AddNewMenuToMenu(ShellMenu menu) => false;

        /// <summary>
        /// Runs before the base shows the menu, which leads to MergeContextMenuTop, so the
        /// tree-view flag is current while menus are merged and invoked.
        /// </summary>
        protected override bool ShowDefaultContextMenu(IntPtr hwndOwner, IReadOnlyList<global::callback.ShellBoost.Core.ShellItem> items)
        {
            string windowClass = WindowsUtilities.GetWindowClass(hwndOwner);
            // "SysTreeView32" is the Win32 tree-view window class, used by Explorer's navigation
            // pane.
            _inTreeView = windowClass == "SysTreeView32";

            return base.ShowDefaultContextMenu(hwndOwner, items);
        }

        protected override void MergeContextMenuTop(global::callback.ShellBoost.Core.ShellFolder folder, IReadOnlyList<global::callback.ShellBoost.Core.ShellItem> items, ShellMenu existingMenu, ShellMenu appendMenu)
        {
            // Forwards the menu's own CMF flags to the overload that takes them explicitly.
            MergeContextMenuTop(folder, items, existingMenu, appendMenu, existingMenu.Flags);
        }

        /// <summary>
        /// Replaces the shell's items with the host's menus. It picks the invoke handler from
        /// _inTreeView, marks every existing id as removed, works out which folder and items the
        /// menu targets, then converts each host menu (with separators and submenus) and appends
        /// it.
        /// </summary>
        internal void MergeContextMenuTop(global::callback.ShellBoost.Core.ShellFolder folder, IReadOnlyList<global::callback.ShellBoost.Core.ShellItem> items, ShellMenu existingMenu, ShellMenu appendMenu, CMF menuFlags)
        {
            if (!ShouldRetrieveMenus(menuFlags, items))
            {
                return;
            }

            if (_inTreeView)
            {
                // The handler is bound now, so a later change to _inTreeView does not affect menus
                // already built.
                appendMenu.AddInvokeItemHandler(OnShellMenuItemInvokeForTreeSelection);
            }
            else
            {
                appendMenu.AddInvokeItemHandler(OnShellMenuItemInvoke);
            }

            // Every id already in existingMenu goes into appendMenu.RemovedIds.
            foreach (ShellMenuItem item in existingMenu.Items)
            {
                appendMenu.RemovedIds.Add(item.Id);
            }

            global::callback.ShellBoost.Core.ShellFolder focusedFolder;
            IEnumerable<global::callback.ShellBoost.Core.ShellItem> focusedFolders;

            // Only an empty, non-null selection in the tree view takes this branch: the
            // right-clicked folder becomes the selected item and its parent the focused folder,
            // matching how a list-view selection is passed.
            if (_inTreeView && items?.Any() == false)
            {
                focusedFolder= folder.Parent;
                focusedFolders = new global::callback.ShellBoost.Core.ShellFolder[] { folder };

            }
            else
            {
                focusedFolder= folder;
                focusedFolders = items;
            }

            // A tree-view menu on the root asks the host for root menus for the folder itself;
            // every other case asks for menus for the focused folder and its selection, telling
            // the host whether the tree view is involved.
            IEnumerable<IShellMenuItem> menus = (_inTreeView && IsRoot ? _serverContext.HostApplication.GetRootMenus(ShellItemCommon.CreateExecutionContext(_serverContext), folder.ToItem())
                : _serverContext.HostApplication.GetMenus(ShellItemCommon.CreateExecutionContext(_serverContext), focusedFolder.ToItem(), focusedFolders.ToItems(), _inTreeView));

            foreach (IShellMenuItem menu in menus)
            {
                // A host menu that starts a group gets a separator placed before it.
                if (menu.IsBeginningOfGroup)
                {
                    appendMenu.Items.Add(new ShellMenuSeparatorItem());
                }

                ShellMenuItem shellBoostMenu = menu.ToShellBoostMenu(appendMenu);
                // Must run on the converted item, because the command mapper inspects the
                // ShellBoost menu item.
                AdjustForNavigateShellBoostMenu(shellBoostMenu);

                // Submenus are filled before the parent is appended, so the parent goes in
                // complete.
                if (menu.ChildMenus.Any())
                {
                    CreateChildMenus(menu.ChildMenus, shellBoostMenu, appendMenu);
                }

                appendMenu.Items.Add(shellBoostMenu);
            }
        }

        private void AdjustForNavigateShellBoostMenu(ShellMenuItem shellBoostMenu)
        {
            if (!_serverContext.CommandMapper.IsNavigateCommand(shellBoostMenu))
            {
                return;
            }

            // Navigate commands get the shell's standard "open" verb.
            shellBoostMenu.Verb = "open";
        }

        /// <summary>
        /// Maps the context menu command.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="hwndOwner">The HWND owner.</param>
        /// <param name="command">The command.</param>
        /// <param name="inputId">The identifier.</param>
        /// <returns></returns>
        protected override bool MapContextMenuCommand(global::callback.ShellBoost.Core.ShellFolder folder, nint hwndOwner, string command, ref int inputId)
        {
            // The "newfolder" verb, compared case-insensitively, maps to the known NewFolder id;
            // every other verb falls back to the base mapping.
            if (command.Equals("newfolder", StringComparison.OrdinalIgnoreCase))
            {
                inputId = (int)ShellMenuKnownId.NewFolder;
                return true;
            }

            return base.MapContextMenuCommand(folder, hwndOwner, command, ref inputId);
        }

        /// <summary>
        /// Called when [operate].
        /// </summary>
        /// <param name="e">The <see cref="ShellOperationEventArgs"/> instance containing the event data.</param>
        protected override void OnOperate(ShellOperationEventArgs e)
        {
            // Only the two rename operations are handled here; every other operation is ignored.
            switch (e.Operation)
            {
                case ShellOperation.SetNameOf:
                case ShellOperation.RenameItem:
                    OnRename(e);
                    break;
            }
        }

        /// <summary>
        /// Called by Explorer to obtain extension panes for the ShellFolder.
        /// </summary>
        /// <param name="pane"><see cref="Guid"/> of the pane.</param>
        /// <returns><see cref="EXPLORERPANESTATE"/> value indicating whether the pane should be shown or not.</returns>
        public override EXPLORERPANESTATE GetPaneState(Guid pane)
        {
            // The ribbon starts hidden, Explorer decides for the details and preview panes, and
            // the base answers for any other pane.
            if (pane == ExplorerPanes.Ribbon)
            {
                return EXPLORERPANESTATE.EPS_DEFAULT_OFF;
            }

            if (pane == ExplorerPanes.DetailsPane || pane == ExplorerPanes.PreviewPane)
            {
                return EXPLORERPANESTATE.EPS_DONTCARE;
            }

            return base.GetPaneState(pane);
        }

        /// <summary>
        /// The parse operation
        /// invoked by shell when attempting to retrieve a non existing file
        /// </summary>
        /// <param name="context"><see cref="ShellBindContext" /></param>
        /// <param name="displayName">The display name.</param>
        /// <param name="eatenCharacters">The characters parsed.</param>
        /// <param name="attributes">Attributes of the item.</param>
        /// <param name="relativeIdl">The returned pidl which may not be valid relative to <paramref name="ShellFolder.IdList"/></param>
        /// <returns>true if handled</returns>
        public override bool TryParseItem(ShellBindContext context, string displayName, out int eatenCharacters, out SFGAO attributes, out ShellItemIdList relativeIdl) =>
            _nonExistantItemParser.TryParseItem(context, displayName, out eatenCharacters, out attributes, out relativeIdl);

        /// <summary>
        /// The parse operation
        /// invoked by shell when retrieving attributes for a non existing file
        /// </summary>
        /// <param name="relativeIdl"><see cref="ShellItemIdList" /> representing current item</param>
        /// <param name="attributes">Attributes of the item.</param>
        /// <returns>true if handled</returns>
        public override bool TryGetAttributes(ShellItemIdList relativeIdl, out SFGAO attributes) => _nonExistantItemParser.TryGetAttributes(relativeIdl, out attributes);

        /// <summary>
        /// The parse operation
        /// invoked by shell when retrieving a display name for a non existing file
        /// </summary>
        /// <param name="relativeIdl"><see cref="ShellItemIdList" /> representing current item</param>
        /// <param name="displayName">Property value</param>
        /// <returns>true if handled</returns>
        public override bool TryGetDisplayName(ShellItemIdList relativeIdl, out string displayName) => _nonExistantItemParser.TryGetDisplayName(relativeIdl, out displayName);

        /// <summary>
        /// The parse operation
        /// invoked by shell when retrieving properties for a non existing file
        /// </summary>
        /// <param name="relativeIdl"><see cref="ShellItemIdList" /> representing current item</param>
        /// <param name="key"><see cref="PropertyKey"/></param>
        /// <param name="value">Property value</param>
        /// <returns>true if handled</returns>
        public override bool TryGetPropertyValue(ShellItemIdList relativeIdl, PropertyKey key, out object value) => _nonExistantItemParser.TryGetPropertyValue(relativeIdl, key, out value);

        /// <summary>
        /// The shared comparison is tried first; only when it declines the column does the base
        /// comparison fill in the value.
        /// </summary>
        protected override bool TryCompare(global::callback.ShellBoost.Core.ShellItem other, ShellFolderColumn column, out CompareIdReturnValue value)
        {
            return ShellItemCommon.TryCompare(this, other, column, _shellComparer, out value) || base.TryCompare(other, column, out value);
        }

        protected override void OnGetFileDialogPropertiesEvent(object sender, GetFileDialogPropertiesEventArgs e)
        {
            // Every dialog event gets the default properties; FileOK and BtnOK also become modal
            // and accept an empty result.
            e.Properties = FileDialogEventProperties.Default;

            if (IsFileOkOrOkButton(e.Type))
            {
                e.Properties |= FileDialogEventProperties.Modal | FileDialogEventProperties.AllowEmptyOutput;
            }
        }

        protected override void OnFileDialogEvent(object sender, global::callback.ShellBoost.Core.FileDialogEventArgs e)
        {
            // The ShellBoost args are wrapped and handled here before the base sees the event.
            OnFileDialogEvent(sender, new Currency.FileDialogEventArgs(e));
            base.OnFileDialogEvent(sender, e);
        }

        internal void OnFileDialogEvent(object sender, IFileDialogEventsArgs e)
        {
            // The file save dialog needs other code to take place, so we don't pass it to the application
            if (e.IsFileSave)
            {
                // Save dialogs return without a call to the host.
                return;
            }

            if (IsFileOkOrOkButton(e.Type))
            {
                // Multi-selection paths are used when present; a null or empty list falls back to
                // the single result path.
                IEnumerable<string> fullPaths = e.GetResultFilePaths();

                if (fullPaths is not null && fullPaths.Any())
                {
                    foreach (string fullPath in fullPaths)
                    {
                        ConvertFullPathAndCallPrepare(fullPath, e);
                    }
                }
                else
                {
                    string fullPath = e.GetResultFilePath();
                    ConvertFullPathAndCallPrepare(fullPath, e);
                }
            }
        }

        /// <summary>
        /// True for exactly FileOK and BtnOK.
        /// </summary>
        private static bool IsFileOkOrOkButton(FileDialogEventType type) => type is FileDialogEventType.FileOK or FileDialogEventType.BtnOK;

        private void ConvertFullPathAndCallPrepare(string fullPath, IFileDialogEventsArgs e)
        {
            if (string.IsNullOrEmpty(fullPath))
            {
                return;
            }

            // Converts the dialog's full path to one relative to the workspace; a null result
            // stops here without a host call.
            string convertedPath = Autodesk.Common.IO.Directory.TryGetRelativePathFromFullPath(_serverContext.WorkspaceLocation, fullPath, null, default);

            if (convertedPath is null)
            {
                return;
            }

            RelativePath relativePath = new RelativePath(convertedPath);
            // Tells the host about each workspace-relative path the dialog returned, on that
            // dialog's window.
            _serverContext.HostApplication.PrepareItemForOpen(ShellItemCommon.CreateExecutionContext(_serverContext, e.Hwnd), relativePath);
        }

        /// <summary>
        /// Runs the base handling first, then forces S_OK. Only Copy, Move, Paste and PasteSpecial
        /// go on to a host drag-drop call on a dedicated STA thread that this method waits for.
        /// </summary>
        protected override void OnMenuInvoke(ShellMenuInvokeEventArgs e)
        {
            // Call the default being as we need to some custom processing
            base.OnMenuInvoke(e);

            e.HResult = S_OK;

            bool isCopyOrMove = (ShellMenuKnownId)e.Command == ShellMenuKnownId.Copy || (ShellMenuKnownId)e.Command == ShellMenuKnownId.Move;
            bool isPaste = (ShellMenuKnownId)e.Command == ShellMenuKnownId.Paste || (ShellMenuKnownId)e.Command == ShellMenuKnownId.PasteSpecial;

            if (!isCopyOrMove && !isPaste)
            {
                return;
            }

            Thread thread;
            if (isCopyOrMove)
            {
                IEnumerable<global::callback.ShellBoost.Core.ShellItem> items = e.Items;
                // The selection is converted on the invoking thread before the worker starts.
                IEnumerable<IShellItem> shellItems = items.ToIShellItems();

                thread = new Thread(() =>
                {
                    // Copy maps to DragDropEffects.Copy; Move, the only other command that reaches
                    // here, maps to DragDropEffects.Move.
                    DragDropEffects effect = (ShellMenuKnownId)e.Command == ShellMenuKnownId.Copy ? DragDropEffects.Copy : DragDropEffects.Move;
                    // Starts with no file-system paths; the object is handed to the host's
                    // DragDropBegin and then written to the clipboard with FinalizeToClipboard.
                    ShellDataObjectClipboard dataObject = new ShellDataObjectClipboard(Enumerable.Empty<FileSystemPath>(), effect);

                    _serverContext.HostApplication.DragDropBegin(ShellItemCommon.CreateExecutionContext(_serverContext, e.HwndOwner), _item, shellItems, dataObject);

                    try
                    {
                        // Clipboard failures surface as ExternalException; they are logged and not
                        // rethrown, so the invoke still reports S_OK.
                        dataObject.FinalizeToClipboard();
                    }
                    catch (ExternalException ex)
                    {
                        Logger?.Log(LogType.Error, null, null, ex, $"Unable to set clipboard contents in {nameof(ShellFolder)}.{nameof(OnMenuInvoke)}");
                    }
                });
            }
            else
            {
                // Paste passes this folder as both the target and the only item, with
                // DragEffects.All. Start() with no argument gives the lambda a null state it
                // ignores.
                thread = new Thread(_ => _serverContext.HostApplication.DragDropBegin(ShellItemCommon.CreateExecutionContext(_serverContext, e.HwndOwner), _item, new[] { _item }, DragEffects.All));
            }

            // This writes directly to the clipboard, so give it an STAThread.
            thread.SetApartmentState(ApartmentState.STA);
            // Join blocks the invoking thread until the clipboard work ends, so the menu invoke
            // completes synchronously.
            thread.Start();
            thread.Join();
        }

        /// <summary>
        /// True only when every bit of test is set in flag.
        /// </summary>
        private static bool IsFlagSet(CMF flag, CMF test)
        {
            return (flag & test) == test;
        }

        /// <summary>
        /// Decides from the CMF flags and the selection whether host menus are merged. An empty
        /// selection always gets them; a single folder queried for its default verb does not.
        /// Tree-view clicks need CMF_EXPLORE, and list-view clicks need CMF_ITEMMENU or
        /// CMF_OPTIMIZEFORINVOKE.
        /// </summary>
        private bool ShouldRetrieveMenus(CMF flags, IReadOnlyList<global::callback.ShellBoost.Core.ShellItem> selectionSet)
        {
            if (selectionSet is null || !selectionSet.Any())
            {
                return true;
            }

            // we don't want to retrieve menus only on a left click on a folder (or a multi-folder selection?)
            if (selectionSet.Count is 1 && selectionSet[0] is ShellFolder && IsFlagSet(flags, CMF.CMF_DEFAULTONLY))
            {
                return false;
            }

            // we want to get her on a right click in the treeview on our custom folder so that we can add our menu
            if (_inTreeView && IsFlagSet(flags, CMF.CMF_EXPLORE))
            {
                return true;
            }

            // Needed for InfoTips and column popups
            if (!_inTreeView)
            {
                if (IsFlagSet(flags, CMF.CMF_ITEMMENU) || IsFlagSet(flags, CMF.CMF_OPTIMIZEFORINVOKE))
                {
                    return true;
                }
            }

            // For example, a tree-view request without CMF_EXPLORE on a non-empty selection ends
            // here and gets no host menus.
            return false;
        }

        /// <summary>
        /// Matches the invoke-handler delegate by wrapping the Task version; ConfigureAwait(false)
        /// keeps the continuation off the caller's context.
        /// </summary>
        private async void OnShellMenuItemInvokeForTreeSelection(object sender, ShellMenuInvokeEventArgs e) => await OnShellMenuItemInvokeForTreeSelectionAsync(sender, e).ConfigureAwait(false);

        internal async Task OnShellMenuItemInvokeForTreeSelectionAsync(object sender, ShellMenuInvokeEventArgs e)
        {
            IShellExecutionContext executionContext = ShellItemCommon.CreateExecutionContext(_serverContext, e.HwndOwner);
            // The host command id is the string form of the menu item's Tag.
            string command = e.MenuItem.Tag.ToString();

            IShellItem parent;
            IEnumerable<IShellItem> items;
            // On the root the command targets the root with no items; otherwise it targets the
            // parent, with the clicked folder as the single item, matching how the menu was built.
            if (e.Folder.IsRoot)
            {
                parent = e.Folder.ToItem();
                items = Enumerable.Empty<IShellItem>();
            }
            else
            {
                parent = e.Folder.Parent.ToItem();
                items = new IShellItem[] { e.Folder.ToItem() };
            }

            // The host command runs on a thread-pool thread.
            await Task.Run(() => _serverContext.HostApplication.ExecuteCommand(executionContext, parent, command, items)).ConfigureAwait(false);
        }

        private async void OnShellMenuItemInvoke(object sender, ShellMenuInvokeEventArgs e) => await OnShellMenuItemInvokeAsync(sender, e).ConfigureAwait(false);

        internal async Task OnShellMenuItemInvokeAsync(object sender, ShellMenuInvokeEventArgs e)
        {
            // Checks run in a fixed order: navigate, rename, new folder, delete, then any item
            // with a Tag; the first match wins.
            if (_serverContext.CommandMapper.IsNavigateCommand(e))
            {
                // Navigation happens only when the first selected item is a folder; any other
                // selection does nothing.
                if (e.Items.Any() && e.Items[0].IsFolder)
                {
                    void action(ShellBoostView view)
                    {
                        // Browses the current view to the first selected item's id list with
                        // default browse flags.
                        view?.Browser.BrowseTo(global::callback.ShellBoost.Core.WindowsShell.Item.FromIDList(e.Items[0].IdList), SBSP.SBSP_DEFAULT);
                    }

                    await ShellUtilities.DoWithShellView(this, action, Logger).ConfigureAwait(false);
                }
            }
            else if (_serverContext.CommandMapper.IsRenameCommand(e))
            {
                void action(ShellBoostView view)
                {
                    view?.FolderView?.DoRename();
                }

                await ShellUtilities.DoWithShellView(this, action, Logger).ConfigureAwait(false);
            }
            else if (_serverContext.CommandMapper.IsNewFolderCommand(e))
            {
                IShellExecutionContext executionContext = ShellItemCommon.CreateExecutionContext(_serverContext, e.HwndOwner);
                // The host creates the folder; a null result means none was made, and nothing more
                // happens.
                IShellItem newItem = _serverContext.HostApplication.NewFolder(executionContext, _item);

                if (newItem is not null)
                {
                    // A temporary ShellFolder is built for the new host item only to send the
                    // shell a creation notice; the view then selects it by name for editing.
                    new ShellFolder(_serverContext, this, newItem).NotifyCreate();
                    await SelectAndEdit(newItem.Name).ConfigureAwait(false);
                }
            }
            else if (_serverContext.CommandMapper.IsDeleteCommand(e, out string deleteCommand))
            {
                // The mapper supplies the delete command that is sent to the host.
                e.HResult = S_OK;
                await ExecuteCommand(deleteCommand, e).ConfigureAwait(false);
            }
            else if (e.MenuItem?.Tag is not null)
            {
                await ExecuteCommand(e.MenuItem.Tag.ToString(), e).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sends the command with this folder as the target and the menu's selection as the items,
        /// converted before the worker starts.
        /// </summary>
        private async Task ExecuteCommand(string command, ShellMenuInvokeEventArgs e)
        {
            IShellExecutionContext executionContext = ShellItemCommon.CreateExecutionContext(_serverContext, e.HwndOwner);
            IEnumerable<IShellItem> items = e.Items.ToItems();

            await Task.Run(() => _serverContext.HostApplication.ExecuteCommand(executionContext, _item, command, items)).ConfigureAwait(false);
        }

        /// <summary>
        /// Waits for the view to show the given name, then selects it in edit mode. The lookup
        /// retries every 100 ms: after 21 sleeps waitTime reaches 2100, which exceeds 2000 and ends
        /// the loop, so the wait is about two seconds. Thread.Sleep blocks whichever thread runs
        /// the action.
        /// </summary>
        private Task SelectAndEdit(string name)
        {
            void action(ShellBoostView view)
            {
                FolderView folderView = view?.FolderView;

                if (folderView is not null)
                {
                    TimeSpan delayDuration = TimeSpan.FromMilliseconds(100);

                    int itemIndex = -1;
                    int waitTime = 0;

                    while (true)
                    {
                        // Matches on the item's normal display name with ordinal, case-sensitive
                        // string equality.
                        itemIndex = folderView.GetItemIndex((i) => i.SIGDN_NORMALDISPLAY == name, SVGIO.SVGIO_FLAG_VIEWORDER, false);
                        const int maxWaitTimeMilliseconds = 2000;

                        if (itemIndex >= 0 || waitTime > maxWaitTimeMilliseconds)
                        {
                            break;
                        }

                        Thread.Sleep(delayDuration);
                        waitTime += (int)delayDuration.TotalMilliseconds;
                    }

                    if (itemIndex >= 0)
                    {
                        // The old selection is cleared first, so SVSIF_EDIT opens in-place
                        // renaming on the new item alone.
                        folderView.DeselectAllItems();
                        folderView.SelectItem(itemIndex, SVSIF.SVSIF_EDIT);
                    }
                }
            }

            return ShellUtilities.DoWithShellView(this, action, Logger);
        }

        /// <summary>
        /// Tries the full id list in the cache first; on a miss it uses the name from the list's
        /// last id as a path relative to this folder.
        /// </summary>
        private global::callback.ShellBoost.Core.ShellItem GetItemFromCacheUsingPidlFirstThanRelativePath(ShellItemIdList idList)
        {
            if (ItemCache.TryGetItemFromCache(idList, out global::callback.ShellBoost.Core.ShellItem cachedItem))
            {
                return cachedItem;
            }

            RelativePath relativePath = new RelativePath(ShellItemCommon.ItemNameForShellItemId(idList.Last));

            return GetItemUsingCache(relativePath);
        }

        /// <summary>
        /// Builds the cache key from this folder's IdList and the relative path without asking the
        /// shell to parse. On a miss it asks the host for the path joined to this folder's relative
        /// path: folder "Designs" and name "Part1" give "Designs\Part1". The result, null included,
        /// is passed to AddItemToCache.
        /// </summary>
        private global::callback.ShellBoost.Core.ShellItem GetItemUsingCache(RelativePath relativePath)
        {
            ShellItemIdList idListWithoutParsing = ShellUtilities.GetIdListWithoutParsing(IdList, relativePath);

            if (ShellServer.ItemCache.TryGetItemFromCache(idListWithoutParsing, out global::callback.ShellBoost.Core.ShellItem cacheItem))
            {
                Logger?.Log(LogType.Debug, "ShellFolder.GetItemUsingCache returned Shellitem from cache: {FullDisplayName}", cacheItem?.FullDisplayName ?? "<null>");
                return cacheItem;
            }

            RelativePath actualRelativePath = new RelativePath(Path.Combine(_item.RelativePath.Value, relativePath.Value));

            IShellItem iShellItem = _serverContext.HostApplication.GetItemByPath(ShellItemCommon.CreateExecutionContext(_serverContext), actualRelativePath);

            global::callback.ShellBoost.Core.ShellItem shellItem = iShellItem is null ? null : ShellItemCommon.ToShellBoostItem(iShellItem, _serverContext, this);

            ShellServer.ItemCache.AddItemToCache(idListWithoutParsing, shellItem);
            Logger?.Log(LogType.Debug, "ShellFolder.GetItemUsingCache returned Shellitem (cache miss): {FullDisplayName}", shellItem?.FullDisplayName ?? "<null>");

            return shellItem;
        }

        /// <summary>
        /// Recursive form of the top-level loop: separators go inside the parent menu, and each
        /// node's children are added before the node itself.
        /// </summary>
        private static void CreateChildMenus(IEnumerable<IShellMenuItem> nodes, ShellMenuItem parentMenu, ShellMenu appendMenu)
        {
            foreach (IShellMenuItem node in nodes)
            {
                ShellMenuItem menu = node.ToShellBoostMenu(appendMenu);

                if (node.IsBeginningOfGroup)
                {
                    parentMenu.Items.Add(new ShellMenuSeparatorItem());
                }

                if (node.ChildMenus.Any())
                {
                    CreateChildMenus(node.ChildMenus, menu, appendMenu);
                }

                parentMenu.Items.Add(menu);
            }
        }

        /// <summary>
        /// Asks the host to rename the item. A null result reports E_FAIL and changes nothing.
        /// Otherwise it returns the new id with S_OK, updates the cache and sends the shell a
        /// folder or item rename notice from the old id list to the new one.
        /// </summary>
        private void OnRename(ShellOperationEventArgs e)
        {
            // NOTE: The path given here is the short name only
            string proposedName = e.NewName;
            global::callback.ShellBoost.Core.ShellItem item = e.Item;

            IShellItem iShellItem = item.ToItem();
            IShellItem iRenamedItem = _serverContext.HostApplication.Rename(ShellItemCommon.CreateExecutionContext(_serverContext, e.HwndOwner), iShellItem, proposedName);

            if (iRenamedItem is null)
            {
                e.HResult = E_FAIL;
                return;
            }
            

            // Read from the host item as it was before the rename, along with the old id list,
            // since the notice needs both.
            bool isFolder = iShellItem.IsFolder;
            ShellItemIdList oldIdList = item.IdList;
            global::callback.ShellBoost.Core.ShellItem renamedItem = ShellItemCommon.ToShellBoostItem(iRenamedItem, _serverContext, this);
            ShellItemIdList newIdList = renamedItem.IdList;
            ShellItemId newItemId = renamedItem.Id;

            e.NewId = newItemId;
            e.HResult = S_OK;

            // The cache is updated before the notice is sent, so any lookup the notice leads to
            // finds the renamed item.
            AdjustCacheForRename(iShellItem, renamedItem);
            if (isFolder)
            {
                ShellUtilities.Notify.FolderRename(oldIdList, newIdList, Logger);
            }
            else
            {
                ShellUtilities.Notify.ItemRename(oldIdList, newIdList, Logger);
            }
        }

        private void AdjustCacheForRename(IShellItem iShellItem, global::callback.ShellBoost.Core.ShellItem renamedItem)
        {
            RelativePath relativePath = iShellItem.RelativePath;

            // Removes the entries for the old relative path; the renamed item is then cached under
            // its new id list.
            ItemCache.Clear(new[] { relativePath });

            ShellItemIdList idList = renamedItem.IdList;

            ItemCache.AddItemToCache(idList, renamedItem);
        }

        private void ConfigureColumns()
        {
            // Drops every column except System.ItemNameDisplay. ToArray copies the list first, so
            // columns are not removed while the collection is being enumerated.
            Columns.Where(i => !i.PropertyKey.CanonicalName.Equals("System.ItemNameDisplay", StringComparison.OrdinalIgnoreCase)).ToArray().ForEach(c => RemoveColumn(c));

            // Adds the mapper's properties in VisibleIndex order. Definitions without an API
            // description are skipped, and OnByDefault adds SHCOLSTATE_ONBYDEFAULT to the state.
            _serverContext.PropertyMapper.PropertyDefinitions.OrderBy(p => p.VisibleIndex).ForEach(p =>
            {
                PropertyDescription propertyDescription = _serverContext.PropertyMapper.GetApiDescription(p);

                if (propertyDescription is null)
                {
                    return;
                }

                SHCOLSTATE state = propertyDescription.ColumnState;

                if (p.OnByDefault)
                {
                    state |= SHCOLSTATE.SHCOLSTATE_ONBYDEFAULT;
                }

                AddColumn(propertyDescription.PropertyKey, state);
            });
        }

        private void SetFolderViewEmptyText(string emptyFolderMessage, ILogger logger)
        {
            // The task is passed to AwaitTaskToPropagateExceptions rather than left unobserved,
            // and the text is set only when a view is available.
            ShellUtilities.DoWithShellView(this, view => { 

                if (view is not null)
                {
                    view.FolderView.SetText(FVTEXTTYPE.FVST_EMPTYTEXT, emptyFolderMessage);
                }
                

            }, logger).AwaitTaskToPropagateExceptions();
        }
        /// <summary>
        /// The display name is used as given, without validation or splitting.
        /// </summary>
        private static RelativePath DisplayNameToRelativePath(string displayName)
        {
            return new RelativePath(displayName);
        }

        /// <summary>
        /// Covers the four shell callbacks for names that don't exist yet, so the folder can
        /// forward them without knowing which mode is active.
        /// </summary>
        private interface INonExistentItemParser
        {
            bool TryParseItem(ShellBindContext context, string displayName, out int eatenCharacters, out SFGAO attributes, out ShellItemIdList relativeIdl);

            bool TryGetAttributes(ShellItemIdList relativeIdl, out SFGAO attributes);

            bool TryGetDisplayName(ShellItemIdList relativeIdl, out string displayName);

            bool TryGetPropertyValue(ShellItemIdList relativeIdl, PropertyKey key, out object value);
        }

        /// <summary>
        /// Lets the shell create items by name in folders that allow creation. The parse succeeds
        /// only for create-mode binds with a valid file name, and the resulting id list is built
        /// without asking the host.
        /// </summary>
        private sealed class NonExistentItemParser : INonExistentItemParser
        {
            private readonly bool _canCreate;

            /// <summary>
            /// Recomputed on each read as the default attributes of a non-hidden file.
            /// </summary>
            private static SFGAO Attributes => ShellUtilities.GetDefaultFileAttributes(isHidden: false);

            public NonExistentItemParser(bool canCreate)
            {
                _canCreate = canCreate;
            }

            public bool TryParseItem(ShellBindContext context, string displayName, out int eatenCharacters, out SFGAO attributes, out ShellItemIdList relativeIdl)
            {
                // All outputs are reset first, so every false return leaves zero and null values.
                eatenCharacters = 0;
                attributes = 0;
                relativeIdl = null;

                // only create items in locations that are supported 
                if (!context.Mode.HasFlag(STGM.STGM_CREATE) || !_canCreate)
                {
                    return false;
                }

                if (displayName is null || !IOUtilities.PathIsValidFileName(displayName))
                {
                    return false;
                }

                // The whole name is consumed: "new.txt" reports 7 characters eaten.
                eatenCharacters = displayName.Length;
                attributes = Attributes;

                RelativePath relativePath = DisplayNameToRelativePath(displayName);

                // Built with the same helper ParseItem uses for relative id lists.
                relativeIdl = CreateNonExistentItemIdList(relativePath);

                return true;
            }

            public bool TryGetAttributes(ShellItemIdList relativeIdl, out SFGAO attributes)
            {
                // Returns the default file attributes and succeeds for any id list.
                attributes = Attributes;
                return true;
            }

            public bool TryGetDisplayName(ShellItemIdList relativeIdl, out string displayName)
            {
                // Recovers the name from the id list; a null result reports failure.
                displayName = GetNonExistantIdListsRelativePath(relativeIdl);
                return displayName is not null;
            }

            public bool TryGetPropertyValue(ShellItemIdList relativeIdl, PropertyKey key, out object value)
            {
                // No property values are available for such items.
                value = null;
                return false;
            }

            private static string GetNonExistantIdListsRelativePath(ShellItemIdList relativeIdl)
            {
                // Extract item name
                return ShellUtilities.ShellItemIdsToRelativePath(relativeIdl);
            }

            private static ShellItemIdList CreateNonExistentItemIdList(RelativePath relativePath)
            {
                return ShellUtilities.GetRelativeIdListWithoutParsing(relativePath);
            }
        }

        /// <summary>
        /// Used when file-system attributes are off; each method declines and returns zero or null
        /// outputs.
        /// </summary>
        private class NoOpNonExistentItemParser : INonExistentItemParser
        {
            public bool TryGetAttributes(ShellItemIdList relativeIdl, out SFGAO attributes)
            {
                attributes = 0;
                return false;
            }

            public bool TryGetDisplayName(ShellItemIdList relativeIdl, out string displayName)
            {
                displayName = null;
                return false;
            }

            public bool TryGetPropertyValue(ShellItemIdList relativeIdl, PropertyKey key, out object value)
            {
                value = null;
                return false;
            }

            public bool TryParseItem(ShellBindContext context, string displayName, out int eatenCharacters, out SFGAO attributes, out ShellItemIdList relativeIdl)
            {
                eatenCharacters = 0;
                attributes = 0;
                relativeIdl = null;
                return false;
            }
        }
    }
}
