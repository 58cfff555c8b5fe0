namespace callback.ShellBoost.Core
{
    using callback.ShellBoost.Core.Client;
    using callback.ShellBoost.Core.Utilities;
    using callback.ShellBoost.Core.WindowsPropertySystem;
    using callback.ShellBoost.Core.WindowsShell;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Represents a folder.
    /// </summary>
    public class ShellFolder : ShellItem
    {
        /// <summary>
        /// Default folders attributes.
        /// </summary>
        public const SFGAO DefaultFolderAttributes = SFGAO.SFGAO_CANLINK | SFGAO.SFGAO_HASPROPSHEET | SFGAO.SFGAO_FOLDER | SFGAO.SFGAO_HASSUBFOLDER | SFGAO.SFGAO_BROWSABLE | SFGAO.SFGAO_STORAGEANCESTOR;

        /// <summary>
        /// Occurs when a second-chance binding has been performed.
        /// </summary>
        public event EventHandler<MergingContextMenuEventArgs> MergingContextMenu;

        /// <summary>
        /// Occurs when file dialog event has occured.
        /// </summary>
        public event EventHandler<FileDialogEventArgs> FileDialogEvent;

        /// <summary>
        /// Occurs when the folder is asked for its choices in its behavior.
        /// </summary>
        public event EventHandler<GetFolderSettingsEventArgs> GetFolderSettings;

        /// <summary>
        /// Occurs when the folder is asked to manage the details columns.
        /// </summary>
        public event EventHandler<ManageColumnsEventArgs> ManageColumns;

        /// <summary>
        /// Occurs when the folder is asked details on a dynamic columns.
        /// </summary>
        public event EventHandler<GetDynamicColumnDetailsEventArgs> GetDynamicColumnDetails;

        /// <summary>
        /// Occurs when the folder is asked to operate to select and edit an item.
        /// </summary>
        public event EventHandler<SelectAndEditItemEventArgs> SelectAndEditItem;

        /// <summary>
        /// Occurs when the folder is asked to return an data object.
        /// </summary>
        public event EventHandler<GetDataObjectEventArgs> GetDataObject;

        /// <summary>
        /// Occurs when the folder is asked to return a data object on demand.
        /// </summary>
        public event EventHandler<GetOnDemandDataObjectEventArgs> GetOnDemandDataObject;

        /// <summary>
        /// Occurs when the folder is asked to return data about drags and drops.
        /// </summary>
        public event EventHandler<GetDragDropParametersEventArgs> GetDragDropParameters;

        /// <summary>
        /// Occurs when the folder is asked to tell which name characters it considers valid.
        /// </summary>
        public event EventHandler<GetNameValidCharactersEventArgs> GetNameValidCharacters;

        /// <summary>
        /// Occurs when the folder is asked to return the maximum char count for a name.
        /// </summary>
        public event EventHandler<GetNameMaxLengthEventArgs> GetNameMaxLength;

        /// <summary>
        /// Occurs when the folder is asked to provide file dialog properties.
        /// </summary>
        public event EventHandler<GetFileDialogPropertiesEventArgs> GetFileDialogProperties;

        /// <summary>
        /// Occurs when the folder is asked to refresh the the common dialog.
        /// </summary>
        public event EventHandler<EventArgs> Refresh;

        /// <summary>
        /// Occurs when the folder is asked to determine the folder's status.
        /// </summary>
        public event EventHandler<CommandQueryStatusEventArgs> CommandQueryStatus;

        /// <summary>
        /// Occurs when the folder is asked to execute a comment.
        /// </summary>
        public event EventHandler<CommandExecEventArgs> CommandExec;

        private readonly List<ShellFolderColumn> _columns = new List<ShellFolderColumn>();
        private Lazy<string> _fullRootDisplayName;
        private Lazy<string> _fullRootParsingName;
        private ShellFolderServer _folderServer;
        private string _addNewMenuTemplatePath;

        /// <summary>
        /// Initializes a new instance of the ShellFolder class.
        /// </summary>
        /// <param name="parent">Parent folder.</param>
        /// <param name="id">Unique id of the item.</param>
        public ShellFolder(ShellFolder parent, ShellItemId id)
           : base(parent, id)
        {
            this.ResetRootNames();
        }

        /// <summary>
        /// Initializes a new instance of the ShellFolder class.
        /// </summary>
        /// <param name="parent">Parent folder.</param>
        /// <param name="uniqueGuid">Unique globally unique id of the item.</param>
        public ShellFolder(ShellFolder parent, Guid uniqueGuid)
            : base(parent, uniqueGuid)
        {
            this.ResetRootNames();
        }

        /// <summary>
        /// Initializes a new instance of the ShellFolder class with a id and a file system path.
        /// </summary>
        /// <param name="parent">Parent folder.</param>
        /// <param name="fileSystemId">Item id having an underlying file system item path.</param>
        /// <param name="fileSystemPath">Path to the file system item which corresponds to the id.</param>
        public ShellFolder(ShellFolder parent, ShellItemId fileSystemId, string fileSystemPath)
            : this(parent, fileSystemId)
        {
            // The null check runs after the chained constructor has already executed.
            this.FileSystemPath = fileSystemPath ?? throw new ArgumentNullException(nameof(fileSystemPath));
        }

        /// <summary>
        /// Initializes a new instance of the ShellFolder class with a file system info.
        /// </summary>
        /// <param name="parent">Parent folder.</param>
        /// <param name="info">The file system info which represents represents this instance.</param>
        public ShellFolder(ShellFolder parent, DirectoryInfo info)
            : this(parent, ShellItemId.FromFileSystem(info))
        {
            this.ItemType = "Folder";
            // FileSystemPath is set from the full name, so FullParsingName returns this absolute
            // path.
            this.FileSystemPath = info.FullName;
        }

        /// <summary>
        /// Initializes a new instance of the ShellFolder class.
        /// </summary>
        /// <param name="idList">Id list.</param>
        protected ShellFolder(ShellItemIdList idList)
          : base(idList)
        {
            this.ItemType = "Folder";
            this.ResetRootNames();
        }

        private void ResetRootNames()
        {
            // Both names are computed once, on first use, and the Lazy wrappers are thread-safe.
            // Later changes to DisplayName, ParsingName or the proxy location are not seen until
            // ResetRootNames runs again.
            this._fullRootDisplayName = new Lazy<string>(this.GetRootFullDisplayName, true);
            this._fullRootParsingName = new Lazy<string>(this.GetRootFullParsingName, true);
        }

        private void CheckRoot()
        {
            if (!this.IsRoot)
            {
                throw new ShellBoostException("SHB0036: This method is supported only if this instance is a root folder.");
            }
        }

        private NativeProxy GetNativeProxy()
        {
            NativeProxy proxy = FolderServer?.NativeProxy;
            if (proxy is null)
            {
                throw new ShellBoostException("SHB0040: This method is supported only in the context of a started ShellFolderServer.");
            }

            return proxy;
        }

        /// <summary>
        /// Returns the root folder's full display name but without a FileSystemPath.
        /// </summary>
        /// <returns>The name.</returns>
        protected virtual string GetRootFullDisplayName()
        {
            // This throws for non-root folders, so the Lazy value rethrows on each access for
            // them. FullDisplayName only reads it when IsRoot is true.
            this.CheckRoot();

            // The proxy exists only while a ShellFolderServer is started, so root names cannot be
            // computed before that.
            NativeProxy proxy = this.GetNativeProxy();
            string pathName;
            // The root's own DisplayName takes priority over the proxy's display name.
            string itemDisplayName = DisplayName ?? proxy.DisplayName;
            KnownFolder folder = KnownFolder.Get(proxy.LocationFolderId);
            // With no known location folder, the name is placed under the desktop-absolute editing
            // name of the parent id list.
            if (folder is null)
            {
                var parentParsingName = ShellUtilities.GetName(IdList.Parent, SIGDN.SIGDN_DESKTOPABSOLUTEEDITING);
                pathName = IOUtilities.PathCombineNoCheck(parentParsingName, itemDisplayName);
            }
            else
            {
                pathName = IOUtilities.PathCombineNoCheck(folder.DisplayName, itemDisplayName);
            }

            return pathName;
        }

        /// <summary>
        /// Returns the root folder's full parsing name but without a FileSystemPath.
        /// </summary>
        /// <returns>The name.</returns>
        protected virtual string GetRootFullParsingName()
        {
            this.CheckRoot();

            NativeProxy proxy = this.GetNativeProxy();
            string pathName;
            // The parsing form takes ParsingName, but it still falls back to the proxy's display
            // name.
            string itemDisplayName = ParsingName ?? proxy.DisplayName;
            KnownFolder folder = KnownFolder.Get(proxy.LocationFolderId);
            if (folder is null)
            {
                var parentParsingName = IdList.Parent.GetPath();
                pathName = IOUtilities.PathCombineNoCheck(parentParsingName, itemDisplayName);
            }
            else
            {
                pathName = IOUtilities.PathCombineNoCheck(folder.ParsingName, itemDisplayName);
            }

            return pathName;
        }

        /// <summary>
        /// Gets this item full display name. 
        /// </summary>
        public override string FullDisplayName
        {
            get
            {
                if (this.IsRoot)
                {
                    // Only roots use the lazily built name. Non-root folders defer to the base
                    // class.
                    return this._fullRootDisplayName.Value;
                }

                return base.FullDisplayName;
            }
        }

        /// <summary>
        /// Gets this item full parsing name. 
        /// </summary>
        public override string FullParsingName
        {
            get
            {
                // A file system path always wins, even for a root, so the lazy root parsing name
                // is only used by roots without one.
                var fileSystemPath = this.FileSystemPath;
                if (fileSystemPath != null)
                {
                    return fileSystemPath;
                }
                else
                {
                    if (this.IsRoot)
                    {
                        return this._fullRootParsingName.Value;
                    }
                }

                return base.FullParsingName;
            }
        }

        /// <summary>
        /// Initializes the default values.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // These defaults run in Initialize, so Attributes and the column list are reset to the
            // defaults shown here.
            this.Attributes = DefaultFolderAttributes;
            this.InitializeOptions = ShellFolderServer.DefaultFolderInitializationOptions;
            this.Thumbnail = ShellThumbnail.Folder;

            // columns

            this.AddColumn(WindowsPropertySystem.System.ItemNameDisplay, SHCOLSTATE.SHCOLSTATE_ONBYDEFAULT);
            this.AddColumn(WindowsPropertySystem.System.ItemType, SHCOLSTATE.SHCOLSTATE_ONBYDEFAULT);
            this.AddColumn(WindowsPropertySystem.System.Size, SHCOLSTATE.SHCOLSTATE_DEFAULT);
            this.AddColumn(WindowsPropertySystem.System.DateModified, SHCOLSTATE.SHCOLSTATE_DEFAULT);
            this.AddColumn(WindowsPropertySystem.System.PerceivedType, SHCOLSTATE.SHCOLSTATE_DEFAULT);
            this.AddColumn(WindowsPropertySystem.System.Kind, SHCOLSTATE.SHCOLSTATE_DEFAULT);

            // folder view

            this.Flags = FOLDERFLAGS.FWF_USESEARCHFOLDER;
            this.ViewMode = FOLDERLOGICALVIEWMODE.FLVM_FIRST;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has been identified as being a root folder.
        /// </summary>
        public bool IsRoot { get; internal set; }

        /// <summary>
        /// Gets the root folder containing this instance.
        /// </summary>
        public ShellFolder Root
        {
            // This is null when no ancestor is marked as root.
            get { return this.IsRoot ? this : this.Parent?.Root; }
        }

        /// <summary>
        /// Gets a collection of folder columns.
        /// </summary>
        public IReadOnlyList<ShellFolderColumn> Columns
        {
            get
            {
                return this._columns;
            }
        }

        /// <summary>
        /// Gets the default sorted column index.
        /// </summary>
        /// <remarks>
        /// Default value is -1.
        /// However a value greather or equakl to <see cref="Columns"/>.Count indicates 
        /// and unsorted folder.
        /// </remarks>
        protected internal virtual int GetDefaultSortedColumn() => -1;

        /// <summary>
        /// Gets the default visible column index.
        /// </summary>
        /// <remarks>
        /// Default value is -1 which will let the system pick the default visible columns.
        /// However a value greather or equakl to <see cref="Columns"/>.Count indicates 
        /// there is no visible column.
        /// </remarks>
        protected internal virtual int GetDefaultDisplayColumn() => -1;

        /// <summary>
        /// Gets or sets the path that has to be used for adding new item.
        /// By default, this is <see cref="ShellItem.FileSystemPath"/>.
        /// </summary>
        public virtual string AddNewMenuTemplatePath
        {
            get
            {
                if (this._addNewMenuTemplatePath is null)
                {
                    return this.FileSystemPath;
                }

                // Null falls back to FileSystemPath. An empty string is kept as a way to turn the
                // New menu off, even when a file system path exists.
                return this._addNewMenuTemplatePath.Length == 0 ? null : this._addNewMenuTemplatePath;
            }

            set
            {
                this._addNewMenuTemplatePath = value;
            }
        }

        /// <summary>
        /// Virtual method to initialize this instance as a real file system folder.
        /// </summary>
        protected override void InitializeFileSystem()
        {
            base.InitializeFileSystem();

            if (this.FileSystemPath is null)
            {
                return;
            }

            // SFGAO_FILESYSANCESTOR is added only when a real path exists, on top of the defaults.
            this.Attributes |= SFGAO.SFGAO_FILESYSANCESTOR;
        }

        /// <summary>
        /// Gets the initialization options for the shell folder server.
        /// </summary>
        public virtual ShellFolderInitializationOptions InitializeOptions { get; protected set; }

        /// <summary>
        /// Gets folder flags.
        /// </summary>
        /// <remarks>
        /// Microsoft recommends <see cref="FOLDERFLAGS.FWF_USESEARCHFOLDER"/> when using the legacy shell folder view.
        /// </remarks>
        public virtual FOLDERFLAGS Flags
        {
            get => this.GetPropertyValue(PropertyStore.FolderFlags, FOLDERFLAGS.FWF_USESEARCHFOLDER);
            protected set => this.SetPropertyValue(PropertyStore.FolderFlags, value);
        }

        /// <summary>
        /// Gets a value that determines the display mode for the items in the folder. The display mode determines whether items are displayed simply as icons, in a detailed list view, in a multicolumn list, etc.
        /// </summary>
        public virtual FOLDERLOGICALVIEWMODE ViewMode
        {
            get => this.GetPropertyValue(PropertyStore.FolderViewMode, FOLDERLOGICALVIEWMODE.FLVM_FIRST);
            protected set => this.SetPropertyValue(PropertyStore.FolderViewMode, value);
        }

        /// <summary>
        /// Gets or sets the shell folder server to which this instance is being assigned.
        /// </summary>
        public ShellFolderServer FolderServer
        {
            get
            {
                // A folder with no server of its own inherits the nearest ancestor's server.
                var folder = this._folderServer;
                if (folder is null)
                {
                    folder = this.Parent?.FolderServer;
                }

                return folder;
            }

            internal set
            {
                // The reference check keeps OnSetFolderServer from firing when the same server is
                // assigned again.
                if (object.ReferenceEquals(this._folderServer, value))
                {
                    return;
                }

                this._folderServer = value;
                this.OnSetFolderServer(value);
            }
        }

       /// <summary>
        /// Gets the child item having the specified id list. 
        /// </summary>
        /// <param name="idList">Item id list.</param>
        /// <returns>The item requested.</returns>
        public virtual ShellItem GetItem(ShellItemIdList idList)
        {
            if (idList is null)
            {
                throw new ArgumentNullException(nameof(idList));
            }

            this.CheckRoot();

            var parentIdList = this.IdList;
            ShellFolder folder = this;
            // The loop starts at this root's id count, so only the ids past the root are
            // resolved against this folder. Each id before the last must resolve to a ShellFolder
            // for the walk to go on.
            for (int i = parentIdList.IdCount; i < idList.IdCount; i++) // start after parent
            {
                var item = folder.GetItem(idList[i]);
                // The last id ends the walk whatever it resolves to, even null.
                if (i == idList.IdCount - 1) // last
                {
                    return item;
                }

                // A non-folder in the middle of the list stops the walk with null.
                folder = item as ShellFolder;
                if (folder is null)
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets a child item of the specified type from the specified id.
        /// </summary>
        /// <typeparam name="T">Specified the requested type of item. Derives from <see cref="ShellItem"/>.</typeparam>
        /// <param name="idList">Item id list.</param>
        /// <returns>The item requested.</returns>
        public T GetItem<T>(ShellItemIdList idList)
            where T : ShellItem
        {
            if (idList is null)
            {
                throw new ArgumentNullException(nameof(idList));
            }

            // Null is returned when no item is found and also when the item is not of type T.
            var item = this.GetItem(idList);
            if (item is null)
            {
                return null;
            }
            else if (typeof(T).IsAssignableFrom(item.GetType()))
            {
                return (T)item;
            }

            return null;
        }

        /// <summary>
        /// Raised when this item is being assigned to a folder server.
        /// </summary>
        /// <param name="Folder">Associated folder server.</param>
        protected virtual void OnSetFolderServer(ShellFolderServer Folder)
        {
        }

        /// <summary>
        /// Opportunity for sub-classers to include custom new menu items to a context menu.
        /// </summary>
        /// <param name="menu">Requesting context menu.</param>
        /// <returns>True to indicate that the new menu has been added to the specified context menu.</returns>
        public virtual bool AddNewMenuToMenu(ShellMenu menu)
        {
            if (menu is null)
            {
                throw new ArgumentNullException(nameof(menu));
            }

            // by default, include the New menu for this folder
            string templatePath = this.AddNewMenuTemplatePath;
            // A null, empty or whitespace template path means no New menu and a false return.
            if (string.IsNullOrWhiteSpace(templatePath))
            {
                return false;
            }

            // if folder already has new menu items or placeholder placeholder
            bool hasNewMenu = menu.Items.Any(i => i.TopNewMenuPlaceholderPath != null || i.NewMenuPlaceholderPath != null);
            if (hasNewMenu)
            {
                return false;
            }
            else
            {
                // add new menu placeholder
                menu.Items.Add(new ShellMenuItem(menu)
                {
                    TopNewMenuPlaceholderPath = templatePath,
                });
            }

            return true;
        }

        /// <summary>
        /// Opportunity for sub-classers to include tell the explorer pane their state.
        /// </summary>
        /// <param name="pane">Requesting pane.</param>
        /// <returns>Explorer pane state.</returns>
        public virtual EXPLORERPANESTATE GetPaneState(Guid pane) => EXPLORERPANESTATE.EPS_DEFAULT_ON;

        /// <summary>
        /// Parses a display name.
        /// </summary>
        /// <param name="displayName">Display name.</param>
        /// <returns>Item ID.</returns>
        public ShellItem ParseItem(string displayName)
        {
            return this.ParseItem(displayName, out _);
        }

        /// <summary>
        /// Parses a display name.
        /// </summary>
        /// <param name="displayName">Display name.</param>
        /// <param name="relativeIdList">Item ID relative to this instance.</param>
        /// <returns>The parsed item.</returns>
        public virtual ShellItem ParseItem(string displayName, out ShellItemIdList relativeIdList)
        {
            // this does NOT throw ArgumentNullException(displayName)
            // XP is calling with null displayName.
            // this does NOT throw ArgumentException()
            // XP is calling with "" displayName.
            if (string.IsNullOrEmpty(displayName))
            {
                relativeIdList = null;
                return this;
            }

            // Trailing separators are stripped so that "x\" matches the folder named "x".
            string strippedName = IOUtilities.StripTerminatingPathSeparators(displayName);
            var path = this.FullParsingName;
            var displayPath = this.FullDisplayName;
            // The input is compared with both the parsing and the display forms of this folder's
            // full name, ignoring case.
            if (strippedName.EqualsIgnoreCase(path) || strippedName.EqualsIgnoreCase(displayPath))
            {
                relativeIdList = null;
                return this;
            }
            else
            {
                // two cases: either the displayName is a fullname: c:\xxx\yyy or a relative name: xxx\yyy
                if (IOUtilities.PathIsChild(path, displayName, false, out string childPath))
                {
                    displayName = childPath;
                }
                else if (IOUtilities.PathIsChild(displayPath, displayName, false, out childPath))
                {
                    displayName = childPath;
                }
            }

            // default is no match
            // the List<> will be empty in the case GetItem(displayName) does not return an item.
            // note that empty List<> is an invalid relative PIDL.
            // and null is a valid relative PIDL, meaning that the item we are looking for is 'this', and not its subtree.
            var idList = new ShellItemIdList();

            // walks the relative path until the leaf item is reached of there is no matching item
            ShellFolder folder = this;
            ShellItem item = null;
            // Empty entries are dropped, so doubled or leading separators do not create empty
            // names.
            var names = displayName.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < names.Length; i++)
            {
                var name = names[i];
                if (i == names.Length - 1)
                {
                    // last item of the display name, get the matching item
                    item = folder.GetItem(name);
                    if (item is null)
                    {
                        // leave with incomplete PIDL (nothing)
                        break;
                    }

                    idList.Add(item.Id);

                    // leave with valid relative PIDL
                    break;
                }

                // middle item (not last), get the matching sub-folder
                folder = folder.GetItem(name) as ShellFolder;
                if (folder is null)
                {
                    // leave with incomplete PIDL (nothing)
                    break;
                }

                idList.Add(folder.Id);
            }

            // A middle name with no matching folder sets folder to null, so the caller gets a null
            // relative list and a null item. When the whole path resolves, the list holds one id
            // per name, ending with the leaf.
            relativeIdList = folder is null ? null : idList;
            return item;
        }

        /// <summary>
        /// Parse the item if exists.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="displayName">Display name.</param>
        /// <param name="eatenCharacters">Eaten characters.</param>
        /// <param name="attributes">Item attributes.</param>
        /// <param name="relativeIdList">Item relative id list.</param>
        /// <returns>True if such item exists.</returns>
        public virtual bool TryParseItem(ShellBindContext context, string displayName, out int eatenCharacters, out SFGAO attributes, out ShellItemIdList relativeIdList)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (displayName is null)
            {
                throw new ArgumentNullException(nameof(displayName));
            }

            var fileSystemPath = this.FileSystemPath;
            if (fileSystemPath != null)
            {
                FileSystemInfo newItem = null;
                try 
                {
                    var path = Path.Combine(fileSystemPath, displayName);
                    path = IOUtilities.StripTerminatingPathSeparators(path);
                    // With STGM_CREATE the item may not exist yet, so a FileInfo is built without
                    // an existence check. Such names are always treated as files.
                    if (context.Mode.HasFlag(STGM.STGM_CREATE))
                    {
                        newItem = new FileInfo(path);
                    }
                    else
                    {
                        // Without create mode the entry must already exist, and a directory takes
                        // priority over a file with the same name.
                        var directory = new DirectoryInfo(path);
                        if (directory.Exists)
                        {
                            newItem = directory;
                        }
                        else
                        {
                            var file = new FileInfo(path);
                            if (file.Exists)
                            {
                                newItem = file;
                            }
                        }
                    }
                }
                catch
                {
                }
                    
                // Any exception raised while building or probing the path leaves newItem null, so
                // parsing falls through to the path-less overload.
                if (newItem != null)
                {
                    ShellItem item = this.CreateFileSystemItem(newItem, out relativeIdList);
                    // Zero eaten characters is reported even though the whole name was consumed.
                    eatenCharacters = 0;
                    attributes = item.Attributes;
                    return true;
                }
            }

            // This is the fallback used for folders with no file system path and for names that do
            // not exist on disk. The default overload always returns false.
            return this.TryParseItem(displayName, out eatenCharacters, out attributes, out relativeIdList);
        }

        /// <summary>
        /// Parse the item if exists.
        /// </summary>
        /// <param name="displayName">Display name.</param>
        /// <param name="eatenCharacters">Eaten characters.</param>
        /// <param name="attributes">Item attributes.</param>
        /// <param name="relativeIdList">Item relative id list.</param>
        /// <returns>True if such item exists.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool TryParseItem(string displayName, out int eatenCharacters, out SFGAO attributes, out ShellItemIdList relativeIdList)
        {
            if (displayName is null)
            {
                throw new ArgumentNullException(nameof(displayName));
            }

            eatenCharacters = 0;
            attributes = SFGAO.SFGAO_NONE;
            relativeIdList = null;
            return false;
        }

        /// <summary>
        /// Gets the display name of an id.
        /// </summary>
        /// <param name="relativeIdList">Item id relative to this instance.</param>
        /// <param name="designName">Display name forms.</param>
        /// <param name="displayName">Display name.</param>
        /// <returns>True if the item exists and has a name.</returns>
        public virtual bool TryGetDisplayName(ShellItemIdList relativeIdList, SHGDNF designName, out string displayName)
        {
            if (relativeIdList is null)
            {
                throw new ArgumentNullException(nameof(relativeIdList));
            }

            displayName = null;
            var id = relativeIdList.Last;
            if (id != null)
            {
                if (id.TryGetFileSystemName(out displayName))
                {
                    // For parsing without SHGDN_INFOLDER, the full path is required. Without a
                    // FileSystemPath it cannot be built, so false is returned.
                    if (designName.HasFlag(SHGDNF.SHGDN_FORPARSING) && !designName.HasFlag(SHGDNF.SHGDN_INFOLDER))
                    {
                        // this branch is triggered when we bind to a file disk folder using a short pseudo-Pidl.
                        var fileSystemPath = this.FileSystemPath;
                        if (fileSystemPath != null)
                        {
                            displayName = Path.Combine(fileSystemPath, displayName);
                        }
                        else
                        {
                            // we can't make the full path
                            displayName = null;
                        }
                    }
                }
            }

            return displayName != null;
        }

        /// <summary>
        /// Gets the display name of an id.
        /// </summary>
        /// <param name="relativeIdList">Item id list relative to this instance.</param>
        /// <param name="displayName">Display name.</param>
        /// <returns>True if the item exists and has a name.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool TryGetDisplayName(ShellItemIdList relativeIdList, out string displayName)
        {
            if (relativeIdList is null)
            {
                throw new ArgumentNullException(nameof(relativeIdList));
            }

            displayName = null;
            return false;
        }

        /// <summary>
        /// Gets the attributes of the item bound to the specified id.
        /// </summary>
        /// <param name="relativeIdList">Item id relative to this instance.</param>
        /// <param name="attributes">Attributes.</param>
        /// <returns>True if the item exists.</returns>
        public virtual bool TryGetAttributes(ShellItemIdList relativeIdList, out SFGAO attributes)
        {
            if (relativeIdList is null)
            {
                throw new ArgumentNullException(nameof(relativeIdList));
            }

            var id = relativeIdList.Last;
            if (id != null)
            {
                // Attributes come only from ids that carry a file system name. All other ids
                // report SFGAO_NONE and false.
                if (id.TryGetFileSystemName(out string displayName, out attributes))
                {
                    return true;
                }
            }

            attributes = SFGAO.SFGAO_NONE;
            return false;
        }

        /// <summary>
        /// Gets a property by its key.
        /// </summary>
        /// <param name="key">Specified the kind of information that a property represents.</param>
        /// <param name="value">Property value. Type can be any property value compatible type or <see cref="VariantPropertyValue"/> or an <see cref="IEnumerable"/> of any of these.</param>
        /// <returns>True if a value is found.</returns>
        public override bool TryGetPropertyValue(PropertyKey key, out object value)
        {
            if (key == PropertyStore.FolderTypeId)
            {
                // Every folder reports the user files folder type, whatever its content.
                value = FOLDERTYPEID.FOLDERTYPEID_UserFiles;
                return true;
            }

            return base.TryGetPropertyValue(key, out value);
        }

        /// <summary>
        /// Gets a property by its key.
        /// </summary>
        /// <param name="relativeIdList">Item id relative to this instance.</param>
        /// <param name="key">Specified the kind of information that a property represents.</param>
        /// <param name="value">Property value. Type can be any property value compatible type or <see cref="VariantPropertyValue"/> or an <see cref="IEnumerable"/> of any of these.</param>
        /// <returns>True if a value is found.</returns>
        public virtual bool TryGetPropertyValue(ShellItemIdList relativeIdList, PropertyKey key, out object value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Gets the item matching the specified displayName.
        /// </summary>
        /// <param name="displayName">Display name.</param>
        /// <returns>The item requested.</returns>
        protected virtual ShellItem GetItem(string displayName)
        {
            if (displayName is null)
            {
                throw new ArgumentNullException(nameof(displayName));
            }

            var options = new ShellItemEnumerationOptions()
            {
                Types = SHCONTF.SHCONTF_FOLDERS | SHCONTF.SHCONTF_NONFOLDERS | SHCONTF.SHCONTF_INCLUDEHIDDEN | SHCONTF.SHCONTF_FLATLIST | SHCONTF.SHCONTF_INCLUDESUPERHIDDEN
            };

            // The display name is tried before the parsing name, so a child whose display name
            // equals another child's parsing name wins. Each attempt enumerates the children
            // again.
            var item = ShellFolderServer.EnumerateItems(this, options)?.FirstOrDefault(i => i.DisplayName.EqualsIgnoreCase(displayName));
            if (item != null)
            {
                return item;
            }

            // This is a second, full enumeration, tried only when no display name matched. Null is
            // returned when the server enumerates nothing.
            return ShellFolderServer.EnumerateItems(this, options)?.FirstOrDefault(i =>  i.ParsingName.EqualsIgnoreCase(displayName));
        }

        /// <summary>
        /// Gets the child item having the specified id.
        /// </summary>
        /// <param name="id">Item id.</param>
        /// <returns>The item requested.</returns>
        public virtual ShellItem GetItem(ShellItemId id)
        {
            if (id is null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            var fileSystemPath = this.FileSystemPath;
            if (fileSystemPath != null)
            {
                if (id.TryGetFileSystemName(out string name))
                {
                    // A directory deleted since the id was made yields null instead of an
                    // exception.
                    var directory = new DirectoryInfo(fileSystemPath);
                    if (!directory.Exists)
                    {
                        return null;
                    }

                    var path = Path.Combine(directory.FullName, name);
                    // Directories are checked before files, so a name that exists as a directory
                    // is always returned as a folder.
                    if (FileSystemEntry.DirectoryExistsByPath(path))
                    {
                        return this.CreateFileSystemFolder(id, path);
                    }
                    else if (FileSystemEntry.FileExistsByPath(path))
                    {
                        return this.CreateFileSystemItem(id, path);
                    }
                }

                // With a file system path, ids that carry no file system name never resolve here,
                // even if the server could enumerate them.
                return null;
            }
            else
            {
                var options = new ShellItemEnumerationOptions()
                {
                    Types = SHCONTF.SHCONTF_FOLDERS | SHCONTF.SHCONTF_NONFOLDERS | SHCONTF.SHCONTF_INCLUDEHIDDEN | SHCONTF.SHCONTF_FLATLIST | SHCONTF.SHCONTF_INCLUDESUPERHIDDEN
                };

                // The match uses EqualsOrSameBeginning, not strict equality, so an id that only
                // shares the same beginning can also match. The first such child in enumeration
                // order is returned.
                return ShellFolderServer.EnumerateItems(this, options)?.FirstOrDefault(i => i != null && i.Id != null && i.Id.EqualsOrSameBeginning(id));
            }
        }

        /// <summary>
        /// Parses a name.
        /// </summary>
        /// <param name="path">Full path name.</param>
        /// <returns>The parsed item.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ShellItem GetItemByPath(string path) => this.ParseItem(path);

        /// <summary>
        /// Creates an item based on a file system info.
        /// </summary>
        /// <param name="info">File system info.</param>
        /// <param name="relativePidl">The relative portion of the PIDL related to this instance.</param>
        /// <returns>The new item.</returns>
        /// <remarks>
        /// Default implementation takes only <see cref="DirectoryInfo"/> and <see cref="FileInfo"/> types.
        /// </remarks>
        protected virtual ShellItem CreateFileSystemItem(FileSystemInfo info, out ShellItemIdList relativePidl)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            var path = this.FullParsingName;
            // The info must lie under this folder's full parsing name, otherwise ArgumentException
            // is thrown.
            if (!IOUtilities.PathIsChild(path, info.FullName, false, out string childPath))
            {
                throw new ArgumentException(null, nameof(info));
            }

            var directoryInfo = info as DirectoryInfo;
            var fileInfo = info as FileInfo;

            var idList = new ShellItemIdList();
            ShellFolder folder = this;
            ShellItem item = null;
            // One item is created per path segment. Every segment before the last becomes a
            // folder, built from the running path.
            var names = childPath.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < names.Length; i++)
            {
                if (i == names.Length - 1)
                {
                    // last item of the display name, get the matching item
                    item = directoryInfo != null ? folder.CreateFileSystemFolder(directoryInfo) : folder.CreateFileSystemItem(fileInfo);
                    if (item is null)
                    {
                        // A creator that returns null breaks the chain of ids, so it is treated as
                        // an error rather than a partial result.
                        throw new InvalidOperationException();
                    }

                    idList.Add(item.Id);

                    // leave with valid relative PIDL
                    break;
                }

                // middle item (not last), get the matching sub-folder
                var name = names[i];
                path = Path.Combine(path, name);
                var currentDirectory = new DirectoryInfo(path);
                // Intermediate directories must yield ShellFolder instances, or the walk throws.
                folder = folder.CreateFileSystemFolder(currentDirectory) as ShellFolder;
                if (folder is null)
                {
                    throw new InvalidOperationException();
                }

                idList.Add(folder.Id);
            }

            relativePidl = folder is null ? null : idList;
            return item;
        }

        /// <summary>
        /// Creates a <see cref="ShellItem"/> based on a file system id and its path.
        /// </summary>
        /// <param name="fileSystemId">File system item id.</param>
        /// <param name="fileSystemPath">File system item path.</param>
        /// <returns>The new item instance.</returns>
        /// <remarks>
        /// The default creator makes a <see cref="ShellItem"/> instance.
        /// </remarks>
        protected virtual ShellItem CreateFileSystemItem(ShellItemId fileSystemId, string fileSystemPath) => new ShellItem(this, fileSystemId, fileSystemPath);

        /// <summary>
        /// Creates a <see cref="ShellItem"/> based on a file system id and its path.
        /// </summary>
        /// <param name="fileSystemId">File system folder id.</param>
        /// <param name="fileSystemPath">File system folder path.</param>
        /// <returns>The new folder instance.</returns>
        /// <remarks>
        /// The default creator makes a <see cref="ShellFolder"/> instance.
        /// </remarks>
        protected virtual ShellItem CreateFileSystemFolder(ShellItemId fileSystemId, string fileSystemPath) => new ShellFolder(this, fileSystemId, fileSystemPath);

        /// <summary>
        /// Creates a <see cref="ShellItem"/> based on a <see cref="FileInfo"/> instance.
        /// </summary>
        /// <param name="info">File info instance.</param>
        /// <returns>The new item instance.</returns>
        /// <remarks>
        /// The default creator makes a <see cref="ShellItem"/> instance.
        /// </remarks>
        protected virtual ShellItem CreateFileSystemItem(FileInfo info) => new ShellItem(this, info);

        /// <summary>
        /// Creates a <see cref="ShellFolder"/> based on a <see cref="DirectoryInfo"/> instance.
        /// </summary>
        /// <param name="info">Directory info instance.</param>
        /// <returns>The new folder instance.</returns>
        /// <remarks>
        /// The default creator makes a <see cref="ShellFolder"/> instance.
        /// </remarks>
        protected virtual ShellItem CreateFileSystemFolder(DirectoryInfo info) => new ShellFolder(this, info);

        /// <summary>
        /// Returns an enumerable collection of file system folders and file system files in a directory by using the specified path.
        /// </summary>
        /// <param name="info">Directory info.</param>
        /// <returns>An enumerable collection of file system folders and file system files in the directory.</returns>
        protected IEnumerable<FileSystemInfo> EnumerateFileSystemInfos(DirectoryInfo info)
            => this.EnumerateFileSystemInfos(info, SHCONTF.SHCONTF_FOLDERS | SHCONTF.SHCONTF_NONFOLDERS, "*");

        /// <summary>
        /// Returns an enumerable collection of file system folders and file system files in a directory by using the specified path.
        /// </summary>
        /// <param name="info">Directory info.</param>
        /// <param name="options">Enumeration options.</param>
        /// <returns>An enumerable collection of file system folders and file system files in the directory.</returns>
        protected IEnumerable<FileSystemInfo> EnumerateFileSystemInfos(DirectoryInfo info, SHCONTF options)
            => this.EnumerateFileSystemInfos(info, options, "*");

        /// <summary>
        /// Returns an enumerable collection of file system names by using the specified path.
        /// </summary>
        /// <param name="info">Directory info.</param>
        /// <param name="searchPattern">Search pattern.</param>
        /// <returns>An enumerable collection of file-system names in the directory specified by path.</returns>
        protected IEnumerable<FileSystemInfo> EnumerateFileSystemInfos(DirectoryInfo info, string searchPattern)
            => this.EnumerateFileSystemInfos(info, SHCONTF.SHCONTF_FOLDERS | SHCONTF.SHCONTF_NONFOLDERS, searchPattern);

        /// <summary>
        /// Returns an enumerable collection of file system names by using the specified path.
        /// </summary>
        /// <param name="info">Directory info.</param>
        /// <param name="options">Enumeration options.</param>
        /// <param name="searchPattern">Search pattern.</param>
        /// <returns>An enumerable collection of file-system names in the directory specified by path.</returns>
        protected virtual IEnumerable<FileSystemInfo> EnumerateFileSystemInfos(DirectoryInfo info, SHCONTF options = SHCONTF.SHCONTF_FOLDERS | SHCONTF.SHCONTF_NONFOLDERS, string searchPattern = null)
        {
            if (info is null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // A pattern that Nullify turns into null falls back to "*", matching every entry.
            searchPattern = searchPattern.Nullify() ?? "*";

            // couples of simple cases (one directory or files only is 50% of cases)
            if (options.HasFlag(SHCONTF.SHCONTF_FOLDERS) && options.HasFlag(SHCONTF.SHCONTF_NONFOLDERS))
            {
                foreach (var child in info.EnumerateFileSystemInfos(searchPattern))
                {
                    yield return child;
                }
            }
            else
            {
                // option 1
                if (options.HasFlag(SHCONTF.SHCONTF_FOLDERS))
                {
                    foreach (var directory in info.EnumerateDirectories(searchPattern))
                    {
                        yield return directory;
                    }
                }

                // option 2
                if (options.HasFlag(SHCONTF.SHCONTF_NONFOLDERS))
                {
                    foreach (var file in info.EnumerateFiles(searchPattern))
                    {
                        yield return file;
                    }
                }
            }
        }

        /// <summary>
        /// Enumerates the child items of this folder if it is represented a a file system path.
        /// </summary>
        /// <param name="options">Enumeration options.</param>
        /// <returns>Returns the child item of this folder.</returns>
        /// <remarks>
        /// It is recommended to overcide this method when actual children are not file system items.
        /// </remarks>
        protected virtual IEnumerable<ShellItem> EnumFileSystemItems(SHCONTF options)
        {
            var path = this.FileSystemPath;
            if (path != null)
            {
                var di = new DirectoryInfo(path);
                // A missing directory yields no children instead of throwing.
                if (!di.Exists)
                {
                    yield break;
                }

                // Folders and files are always both enumerated here, and options only filters the
                // results afterwards.
                foreach (var child in this.EnumerateFileSystemInfos(di))
                {
                    ShellItem item = null;
                    if (child is DirectoryInfo childDir)
                    {
                        if ((options & SHCONTF.SHCONTF_FOLDERS) == SHCONTF.SHCONTF_FOLDERS)
                        {
                            item = this.CreateFileSystemFolder(childDir);
                        }
                    }
                    else
                    {
                        if ((options & SHCONTF.SHCONTF_NONFOLDERS) == SHCONTF.SHCONTF_NONFOLDERS)
                        {
                            item = this.CreateFileSystemItem((FileInfo)child);
                        }
                    }

                    if (item != null)
                    {
                        yield return item;
                    }

                    item = null;
                }
            }
        }

        /// <summary>
        /// Enumerates all the child items of this folder.
        /// </summary>
        /// <param name="options">Enumeration options.</param>
        /// <returns>Returns the child item of this folder.</returns>
        /// <remarks>
        /// By default, if this instance has a <see cref="ShellItem.FileSystemPath"/> value, 
        /// <see cref="EnumFileSystemItems"/> is being called to iterate the file system.
        /// </remarks>
        public virtual IEnumerable<ShellItem> EnumItems(SHCONTF options)
        {
            var path = this.FileSystemPath;
            // Without a file system path the default yields nothing. Custom content must override
            // this method.
            if (path != null)
            {
                foreach (var child in this.EnumFileSystemItems(options))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Adds a column based on its canonical name.
        /// </summary>
        /// <param name="canonicalName">Property canonical name.</param>
        /// <param name="state">Column state.</param>
        protected ShellFolderColumn AddColumn(string canonicalName, SHCOLSTATE state = SHCOLSTATE.SHCOLSTATE_DEFAULT)
        {
            if (canonicalName == null)
            {
                throw new ArgumentNullException(nameof(canonicalName));
            }

            var property = PropertySystem.GetPropertyDescription(canonicalName, true);
            return this.AddColumn(property.PropertyKey, state);
        }

        /// <summary>
        /// Adds a column based on its canonical name.
        /// </summary>
        /// <param name="property">Property description.</param>
        /// <param name="state">Column state.</param>
        protected ShellFolderColumn AddColumn(PropertyDescription property, SHCOLSTATE state = SHCOLSTATE.SHCOLSTATE_DEFAULT)
        {
            if (property is null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            return this.AddColumn(property.PropertyKey, state);
        }

        /// <summary>
        /// Adds a column based on its canonical name.
        /// </summary>
        /// <param name="key">Property key.</param>
        /// <param name="state">Column state.</param>
        protected ShellFolderColumn AddColumn(PropertyKey key, SHCOLSTATE state = SHCOLSTATE.SHCOLSTATE_DEFAULT)
        {
            var column = new ShellFolderColumn(key);
            // The given state is combined with the column's own initial state, not a replacement
            // for it.
            column.State |= state;
            this.AddColumn(column);
            return column;
        }

        /// <summary>
        /// Adds a column instance.
        /// </summary>
        /// <param name="column">Column instance.</param>
        protected virtual void AddColumn(ShellFolderColumn column)
        {
            if (column is null)
            {
                throw new ArgumentNullException(nameof(column));
            }

            // Removing first keeps one column per property key. Adding a column whose key is
            // already present replaces the old entry and moves it to the end of the list.
            this.RemoveColumn(column);
            this._columns.Add(column);
        }

        /// <summary>
        /// Removes a column based on its canonical name.
        /// </summary>
        /// <param name="canonicalName">Column canonical name.</param>
        /// <returns>True if a column is removed.</returns>
        protected bool RemoveColumn(string canonicalName)
        {
            if (canonicalName == null)
            {
                throw new ArgumentNullException(nameof(canonicalName));
            }

            return this.RemoveColumn(PropertySystem.GetPropertyDescription(canonicalName, true).PropertyKey);
        }

        /// <summary>
        /// Removes a column if its property key match the supplied value.
        /// </summary>
        /// <param name="key">Property key.</param>
        /// <returns>True if a column is removed.</returns>
        protected bool RemoveColumn(PropertyKey key)
        {
            var column = this._columns.FirstOrDefault(c => key == c.PropertyKey);
            if (column is null)
            {
                return false;
            }

            return this.RemoveColumn(column);
        }

        /// <summary>
        /// Removes a specified column.
        /// </summary>
        /// <param name="column">Specidied column.</param>
        /// <returns>True if a column is removed.</returns>
        protected virtual bool RemoveColumn(ShellFolderColumn column)
        {
            if (column is null)
            {
                throw new ArgumentNullException(nameof(column));
            }

            // The match is by property key first. Only if no key matches is the instance itself
            // removed by reference, which then returns false.
            var index = this._columns.FindIndex(c => c.PropertyKey == column.PropertyKey);
            if (index >= 0)
            {
                this._columns.RemoveAt(index);
                return true;
            }
            else
            {
                return this._columns.Remove(column);
            }
        }

        /// <summary>
        /// Removes all columns.
        /// </summary>
        protected virtual void RemoveAllColumns() => this._columns.Clear();

        /// <summary>
        /// Handles merging menu (ex. context menu).
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnMergingContextMenu(object sender, MergingContextMenuEventArgs e)
        {
            this.MergingContextMenu?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles file dialog event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnFileDialogEvent(object sender, FileDialogEventArgs e)
        {
            this.FileDialogEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles manage columns event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnManageColumnsEvent(object sender, ManageColumnsEventArgs e)
        {
            this.ManageColumns?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles get dynamic column details event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnGetDynamicColumnDetailsEvent(object sender, GetDynamicColumnDetailsEventArgs e)
        {
            this.GetDynamicColumnDetails?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles select and edit item event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnSelectAndEditItemEvent(object sender, SelectAndEditItemEventArgs e)
        {
            this.SelectAndEditItem?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles get data object event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnGetDataObjectEvent(object sender, GetDataObjectEventArgs e)
        {
            this.GetDataObject?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles get on demand data object event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnGetOnDemandDataObjectEvent(object sender, GetOnDemandDataObjectEventArgs e)
        {
            this.GetOnDemandDataObject?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles get drag drop parameters event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnGetDragDropParametersEvent(object sender, GetDragDropParametersEventArgs e)
        {
            this.GetDragDropParameters?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles get name max length event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnGetNameMaxLengthEvent(object sender, GetNameMaxLengthEventArgs e)
        {
            this.GetNameMaxLength?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles get file dialog properties event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnGetFileDialogPropertiesEvent(object sender, GetFileDialogPropertiesEventArgs e)
        {
            this.GetFileDialogProperties?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles common dialog refresh event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnRefresh(object sender, EventArgs e)
        {
            this.Refresh?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles command query status event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnCommandQueryStatus(object sender, CommandQueryStatusEventArgs e)
        {
            this.CommandQueryStatus?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles command exec event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnCommandExec(object sender, CommandExecEventArgs e)
        {
            this.CommandExec?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles get name valid characters event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnGetNameValidCharactersEvent(object sender, GetNameValidCharactersEventArgs e)
        {
            this.GetNameValidCharacters?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles get folder settings event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        protected internal virtual void OnGetFolderSettingsEvent(object sender, GetFolderSettingsEventArgs e)
        {
            this.GetFolderSettings?.Invoke(sender, e);
        }

        /// <summary>
        /// When overriden, handles a change in the system (copy, move, rename, delete, mkdir)
        /// </summary>
        protected internal virtual void OnOperate(ShellOperationEventArgs e)
        {
        }

        /// <summary>
        /// Gets the information bar instance.
        /// </summary>
        /// <returns>The information bar instance, or null.</returns>
        protected internal virtual InformationBar GetInformationBar() => null;

        /// <summary>
        /// Creates the information bar menu.
        /// </summary>
        /// <param name="bar">Information bar instance.</param>
        /// <param name="menu">Menu instance.</param>
        protected internal virtual void CreateInformationBarMenu(InformationBar bar, ShellMenu menu)
        {
        }

        /// <summary>
        /// Handles the information bar menu command.
        /// </summary>
        /// <param name="bar">Information bar instance.</param>
        /// <param name="hwndOwner">Top-level handle of the container.</param>
        /// <param name="id">Menu command identifier.</param>
        protected internal virtual void HandleInformationBarMenu(InformationBar bar, IntPtr hwndOwner, int id)
        {
        }
    }
}
