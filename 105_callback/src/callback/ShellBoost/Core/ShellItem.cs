using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime;
using callback.ShellBoost.Core.WindowsShell;
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core
{
    using callback.ShellBoost.Core.WindowsPropertySystem;

    /// <summary>
    /// Represents an abstract shell item. Can be a file, a folder, a drive, or any other item.
    /// </summary>
    public class ShellItem : IWithIdList
    {
        public const SFGAO DefaultItemAttributes = SFGAO.SFGAO_CANLINK | SFGAO.SFGAO_STORAGE | SFGAO.SFGAO_HASPROPSHEET | SFGAO.SFGAO_STREAM;

        private string _fileSystemPath;

        private ObservableSet<AssociationElement> _associationElementList;
        private string _parsingName;

        public ShellItem(ShellFolder parent, ShellItemId id)
        {
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));
            if (id == null)
                throw new ArgumentNullException(nameof(id));
            Parent = parent;
            // Create the full ShellItemIdList for this item
            IdList = new ShellItemIdList(parent.IdList, id);
            Initialize();
        }

        /// <summary>
        /// This item's id list hangs off the root's id list, not the parent's, even though Parent
        /// is set to the given folder. Example: root R, parent R/A, guid G gives the id list R/G.
        /// </summary>
        public ShellItem(ShellFolder parent, Guid uniqueGuid)
        {
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));
            if (parent.Root == null)
                throw new ArgumentException("Parent has no root.", nameof(parent));
            Parent = parent;
            // The parent's Root must already be available when this runs.
            IdList = new ShellItemIdList(parent.Root.IdList, new GuidKeyShellItemId(uniqueGuid));
            Initialize();
        }

        /// <summary>
        /// FileSystemPath is set after the chained constructor has finished, so Initialize always
        /// sees no path.
        /// </summary>
        public ShellItem(ShellFolder parent, FileInfo info)
            : this(parent, ShellItemId.FromFileSystem(info))
        {
            FileSystemPath = info.FullName;
        }

        public ShellItem(ShellFolder parent, ShellItemId fileSystemId, string fileSystemPath)
            : this(parent, fileSystemId)
        {
            if (fileSystemPath == null)
                throw new ArgumentNullException(nameof(fileSystemPath));
            FileSystemPath = fileSystemPath;
        }

        /// <summary>
        /// Only ShellFolder instances may use this constructor. It leaves Parent null, which is
        /// what the Parent?. checks elsewhere handle.
        /// </summary>
        internal ShellItem(ShellItemIdList idList)
        {
            if (!(this is ShellFolder))
                throw new InvalidOperationException();
            IdList = idList;
            Initialize();
        }

        protected virtual void InitializeFileSystem()
        {
            if (FileSystemPath == null)
                return;
            Attributes |= SFGAO.SFGAO_FILESYSTEM;
        }

        /// <summary>
        /// This runs from every constructor, before the path-setting constructors assign
        /// FileSystemPath, so defaults set here can later be overridden by file values. A subclass
        /// overriding it must call the base, or the store and association list stay null.
        /// </summary>
        protected virtual void Initialize()
        {
            // Setup the association list
            _associationElementList = new ObservableSet<AssociationElement>();
            // The handler is attached before the default elements are added, so overrides of
            // OnAssociationElementListChanged are called during construction.
            _associationElementList.PropertyChanged += OnAssociationElementListChanged;

            CanBeCached = true;
            // Creating the store is virtual and runs during base construction, before any subclass
            // constructor body. An override must not depend on subclass fields. A null result
            // aborts construction.
            PropertyStore = CreatePropertyStore();
            if (PropertyStore == null)
                throw new InvalidOperationException();

            // Set up default attributes.
            Attributes = SFGAO.SFGAO_CANLINK | SFGAO.SFGAO_STORAGE | SFGAO.SFGAO_HASPROPSHEET | SFGAO.SFGAO_STREAM;

            // Folder?
            var isFolder = this is ShellFolder;
            // Folders replace the file defaults entirely. They drop SFGAO_STORAGE and
            // SFGAO_STREAM, so SupportsIStream is false for folders.
            if (isFolder)
            {
                Attributes = SFGAO.SFGAO_CANLINK | SFGAO.SFGAO_HASPROPSHEET | SFGAO.SFGAO_FOLDER | SFGAO.SFGAO_HASSUBFOLDER | SFGAO.SFGAO_BROWSABLE | SFGAO.SFGAO_STORAGEANCESTOR;
            }

            AssociationElementList.Add(AssociationElement.Star);
            if (isFolder)
            {
                AssociationElementList.Add(AssociationElement.Folder);
            }

            // Default dates.
            DateModified = DateTime.MinValue;
            DateCreated = DateTime.MinValue;
            DateAccessed = DateTime.MinValue;

            // Set default properties
            SetPropertyValue(System.LayoutPattern.ContentViewModeForBrowse, "delta");
            var list = new PropertyDescriptionList(PROPDESC_VIEW_FLAGS.PDVF_HIDELABEL, System.ItemNameDisplay);
            SetPropertyValue(System.PropList.ContentViewModeForBrowse, list);
        }

        /// <summary>
        /// Gets the parent <see cref="ShellFolder"/>.
        /// </summary>
        public ShellFolder Parent
        {
            get;
        }

        /// <summary>
        /// Gets the <see cref="ShellItemIdList"/> for this item.
        /// </summary>
        public ShellItemIdList IdList
        {
            get;
        }

        /// <summary>
        /// Gets the last <see cref="ShellItemId"/> in the <see cref="IdList"/> that identifies this item.
        /// </summary>
        public ShellItemId Id => IdList?.Last;

        /// <summary>
        /// Gets the internal related <see cref="PropertyStore"/> associated to this item.
        /// </summary>
        protected internal PropertyStore PropertyStore
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a value controling if this item can be cached. Defaut is true.
        /// </summary>
        public virtual bool CanBeCached { get; protected set; }

        /// <summary>
        /// Gets or sets the associated <see cref="ShellThumbnail"/>.
        /// </summary>
        public virtual ShellThumbnail Thumbnail { get; protected set; }

        /// <summary>
        /// Gets a boolean indicating if the reading of properties can use properties from shell/OS (like read
        /// more properties from a file)
        /// </summary>
        public virtual bool ReadPropertiesFromShell { get; protected set; }

        /// <summary>
        /// Creates the property store associated with this shell item. This method is called
        /// before any other methods.
        /// </summary>
        /// <returns>The property store.</returns>
        protected virtual PropertyStore CreatePropertyStore()
        {
            return new PropertyStore();
        }

        /// <summary>
        /// Gets the <see cref="Uri"/> associated with this item (e.g file://c/temp/work/toto.txt)
        /// </summary>
        /// <param name="flags">Flag options</param>
        /// <returns><c>null</c> if no associated Uri, else returns the <see cref="Uri"/></returns>
        public virtual Uri GetUri(out URI_CREATE_FLAGS flags)
        {
            var localPath = FileSystemPath;
            if (localPath == null)
            {
                flags = URI_CREATE_FLAGS.Uri_CREATE_NONE;
                return null;
            }
            flags = URI_CREATE_FLAGS.Uri_CREATE_NONE;
            // An unparsable path leaves the result null. flags is always Uri_CREATE_NONE.
            Uri.TryCreate(FileSystemPath, UriKind.Absolute, out Uri uri);
            return uri;
        }

        /// <summary>
        /// Gets the content of this item.
        /// </summary>
        /// <returns></returns>
        public virtual ShellContent GetContent()
        {
            var localPath = FileSystemPath;
            if (localPath == null)
                return null;
            return new FileShellContent(localPath);
        }

        public virtual int TryGetContent(out ShellContent content)
        {
            // A null content is reported with a failure code instead of an exception. This is the
            // same code used for the Moniker of a missing file.
            content = GetContent();
            if (content == null)
                return ShellUtilities.E_FILE_NOT_FOUND;
            return HResults.S_OK;
        }

        /// <summary>
        /// Gets or sets the file system path to a file associated with this item.
        /// </summary>
        /// <value>The path to the file system.</value>
        /// <exception cref="ArgumentException">Thrown when a non-rooted path is passed to the setter</exception>
        public virtual string FileSystemPath
        {
            get
            {
                return _fileSystemPath;
            }
            // Empty or whitespace input is normalized through Nullify, and setting the current
            // value again does nothing. A relative path throws, while null clears the path.
            protected set
            {
                string text = value.Nullify();
                if (text == _fileSystemPath)
                    return;
                // The check runs before any state changes, so a rejected path leaves the item as
                // it was.
                if (text != null && !Path.IsPathRooted(text))
                    throw new ArgumentException(null, nameof(value));
                _fileSystemPath = text;

                // Setting a path overwrites DisplayName with the file name part. Clearing the path
                // leaves the last display name in place.
                if (_fileSystemPath != null)
                {
                    DisplayName = Path.GetFileName(_fileSystemPath);
                }

                // This runs on every change, including clearing. SFGAO_FILESYSTEM is only added
                // here and is never removed when the path is cleared.
                InitializeFileSystem();
            }
        }

        /// <summary>
        /// Gets or sets a string representing the file name. It will handle the optional file extension.
        /// </summary>
        /// <value>The name of the file.</value>
        public virtual string FileName
        {
            get => GetNullifiedPropertyValue(System.FileName);
            protected set => SetPropertyValue(System.FileName, value);
        }

        /// <summary>
        /// Gets the parsing name of this <see cref="ShellItem"/>. If the <see cref="FileSystemPath"/> exists
        /// the returns the same value, otherwise it will return the parsing name.
        /// </summary>
        /// <value>The name of the parsing.</value>
        public virtual string ParsingName
        {
            get
            {
                // A backing path always wins over an assigned parsing name. Otherwise the parsing
                // name is used, and DisplayName is the last fallback, so this can be null.
                var fileSystemPath = FileSystemPath;
                if (fileSystemPath != null)
                    return Path.GetFileName(fileSystemPath);

                if (_parsingName != null)
                    return _parsingName;

                return DisplayName;
            }
            internal set => _parsingName = value;
        }

        /// <summary>
        /// Gets a string for the parsing name for this <see cref="ShellItem"/>. If the <see cref="FileSystemPath"/> exists
        /// the returns the same value, otherwise it will return the full parsing name (Desktop/.../FolderName/ItemName)
        /// </summary>
        public virtual string FullParsingName
        {
            get
            {
                var path = FileSystemPath;
                // Only items without a backing path build the name from the parent chain. A
                // file-backed item returns its absolute path even when its parent is virtual.
                if (path == null)
                {
                    path = IOUtilities.PathCombineNoCheck(Parent?.FullParsingName, ParsingName);
                }
                return path;
            }
        }

        public virtual string FullDisplayName => IOUtilities.PathCombineNoCheck(Parent?.FullDisplayName, DisplayName);

        /// <summary>
        /// Gets or sets the name used to display only. Typically a label for a shell object.
        /// </summary>
        public virtual string DisplayName
        {
            get => GetNullifiedPropertyValue(System.ItemNameDisplay);
            protected internal set => SetPropertyValue(System.ItemNameDisplay, value);
        }

        /// <summary>
        /// Gets a value that represents the way that an item is displayed, based on its type.
        /// See <see cref="PERCEIVED"/> for more details
        /// </summary>
        public virtual PERCEIVED Perceived
        {
            get
            {
                // The folder or document default is kept when the item type is blank or the shell
                // maps it to 0.
                var results = IsFolder ? PERCEIVED.PERCEIVED_TYPE_FOLDER : PERCEIVED.PERCEIVED_TYPE_DOCUMENT; // Folder or Document
                var itemType = ItemType;
                if (!string.IsNullOrWhiteSpace(itemType))
                {
                    results = ShellUtilities.GetPerceivedType(itemType);
                    if (results != 0)
                        return results;
                }
                return results;
            }
        }

        /// <summary>
        /// Gets the type of an item. Used for legacy reasons. Modern property handlers use SystemKind.
        /// </summary>
        public virtual IEnumerable<string> KindList
        {
            get
            {
                // A non-folder without a known kind yields "document". Folders always yield
                // exactly "folder".
                if (IsFolder)
                {
                    yield return "folder";
                }
                else
                {
                    var itemType = ItemType;
                    if (!string.IsNullOrWhiteSpace(itemType))
                    {
                        var kinds = ShellUtilities.GetKinds(itemType);
                        if (kinds.Count > 0)
                        {
                            foreach (var kind in kinds)
                            {
                                yield return kind;
                            }
                            yield break;
                        }
                    }
                    yield return "document";
                }
            }
        }

        /// <summary>
        /// Gets the list of <see cref="AssociationElement"/> associated with this item.
        /// </summary>
        public virtual ISet<AssociationElement> AssociationElementList => _associationElementList;

        /// <summary>
        /// Gets or sets the size of an item, in bytes.
        /// </summary>
        public virtual long Size
        {
            get => GetPropertyValue(System.Size, 0L);
            protected set => SetPropertyValue(System.Size, value);
        }

        /// <summary>
        /// Gets or sets the type of an item, expressed as a string.
        /// </summary>
        public virtual string ItemType
        {
            get => GetPropertyValue(System.ItemType, string.Empty);
            protected set => SetPropertyValue(System.ItemType, value);
        }

        /// <summary>
        /// Gets or sets the date and time of the last modification.
        /// </summary>
        public virtual DateTime DateModified
        {
            get => GetPropertyValue(System.DateModified, DateTime.MinValue);
            protected set => SetPropertyValue(System.DateModified, value);
        }

        /// <summary>
        /// Gets or sets the date and time that a file was created.
        /// </summary>
        public virtual DateTime DateCreated
        {
            get => GetPropertyValue(System.DateCreated, DateTime.MinValue);
            protected set => SetPropertyValue(System.DateCreated, value);
        }

        /// <summary>
        /// Gets or sets the date and time that a file was last accessed.
        /// </summary>
        public virtual DateTime DateAccessed
        {
            get => GetPropertyValue(System.DateAccessed, DateTime.MinValue);
            protected set => SetPropertyValue(System.DateAccessed, value);
        }

        /// <summary>
        /// Gets an SFGAO value that indicates the capabilities of the pointed-to object
        /// </summary>
        public virtual SFGAO Attributes
        {
            get => GetPropertyValue(System.SFGAOFlags, SFGAO.SFGAO_NONE);
            protected set => SetPropertyValue(System.SFGAOFlags, value);
        }

        /// <summary>
        /// Gets a boolean indicating if this item is hidden. False by default.
        /// </summary>
        public bool IsHidden
        {
            // The flag accessors below each toggle one SFGAO bit in the stored Attributes. Each
            // change writes the store again.
            get => (Attributes & SFGAO.SFGAO_HIDDEN) == SFGAO.SFGAO_HIDDEN;
            protected set
            {
                if (value)
                {
                    Attributes |= SFGAO.SFGAO_HIDDEN;
                }
                else
                {
                    Attributes &= ~SFGAO.SFGAO_HIDDEN;
                }
            }
        }

        /// <summary>
        /// Gets a boolean indicating if this item is a place holder (like OneDrive)
        /// </summary>
        public bool IsPlaceholder
        {
            get => (Attributes & SFGAO.SFGAO_PLACEHOLDER) == SFGAO.SFGAO_PLACEHOLDER;
            protected set
            {
                if (value)
                {
                    Attributes |= SFGAO.SFGAO_PLACEHOLDER;
                }
                else
                {
                    Attributes &= ~SFGAO.SFGAO_PLACEHOLDER;
                }
            }
        }

        /// <summary>
        /// Define if this shell item has ability to be renamed
        /// </summary>
        public bool CanRename
        {
            get { return (this.Attributes & SFGAO.SFGAO_CANRENAME) == SFGAO.SFGAO_CANRENAME; }
            protected set
            {
                if (value)
                {
                    Attributes |= SFGAO.SFGAO_CANRENAME;
                }
                else
                {
                    Attributes &= ~SFGAO.SFGAO_CANRENAME;
                }
            }
        }

        /// <summary>
        /// Define if this shell item has ability to be paste something.
        /// </summary>
        public bool CanPaste
        {
            // This is true only when move, copy and drop-target are all set. Setting it writes all
            // three together.
            get { return CanMove && CanCopy && IsDropTarget; }
            set
            {
                CanMove = value;
                CanCopy = value;
                IsDropTarget = value;
            }
        }

        /// <summary>
        /// Define if this shell item has ability to be copied
        /// </summary>
        public bool CanCopy
        {
            get => (this.Attributes & SFGAO.SFGAO_CANCOPY) == SFGAO.SFGAO_CANCOPY;
            protected set
            {
                if (value)
                {
                    Attributes |= SFGAO.SFGAO_CANCOPY;
                }
                else
                {
                    Attributes &= ~SFGAO.SFGAO_CANCOPY;
                }
            }
        }

        /// <summary>
        /// Define if this shell item has ability to be deleted
        /// </summary>
        public bool CanDelete
        {
            get => (this.Attributes & SFGAO.SFGAO_CANDELETE) == SFGAO.SFGAO_CANDELETE;
            protected set
            {
                if (value)
                {
                    Attributes |= SFGAO.SFGAO_CANDELETE;
                }
                else
                {
                    Attributes &= ~SFGAO.SFGAO_CANDELETE;
                }
            }
        }

        /// <summary>
        /// Define if this shell item has ability to be linked
        /// </summary>
        public bool CanLink
        {
            get => (this.Attributes & SFGAO.SFGAO_CANLINK) == SFGAO.SFGAO_CANLINK;
            protected set
            {
                if (value)
                {
                    Attributes |= SFGAO.SFGAO_CANLINK;
                }
                else
                {
                    Attributes &= ~SFGAO.SFGAO_CANLINK;
                }
            }
        }

        /// <summary>
        /// Define if this shell item has ability to be moved
        /// </summary>
        public bool CanMove
        {
            get => (this.Attributes & SFGAO.SFGAO_CANMOVE) == SFGAO.SFGAO_CANMOVE;
            protected set
            {
                if (value)
                {
                    Attributes |= SFGAO.SFGAO_CANMOVE;
                }
                else
                {
                    Attributes &= ~SFGAO.SFGAO_CANMOVE;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this item has a property sheet.
        /// </summary>
        public bool HasPropertySheet
        {
            get => (Attributes & SFGAO.SFGAO_HASPROPSHEET) == SFGAO.SFGAO_HASPROPSHEET;
            protected set
            {
                if (value)
                {
                    Attributes |= SFGAO.SFGAO_HASPROPSHEET;
                }
                else
                {
                    Attributes &= ~SFGAO.SFGAO_HASPROPSHEET;
                }
            }
        }

        /// <summary>
        /// Gets or sets if this item can have children files/folders pasted Into.
        /// </summary>
        public bool IsDropTarget
        {
            get => (Attributes & SFGAO.SFGAO_DROPTARGET) == SFGAO.SFGAO_DROPTARGET;
            protected set
            {
                if (value)
                {
                    Attributes |= SFGAO.SFGAO_DROPTARGET;
                }
                else
                {
                    Attributes &= ~SFGAO.SFGAO_DROPTARGET;
                }
            }
        }

        /// <summary>
        /// <c>true</c> if the item is are a folder.
        /// </summary>
        public bool IsFolder => (Attributes & SFGAO.SFGAO_FOLDER) == SFGAO.SFGAO_FOLDER;

        /// <summary>
        /// Gets the ShellProperty stored at the specified index.
        /// </summary>
        /// <param name="index">The index identifying the item to get.</param>
        /// <param name="key">The key associated with this shell property.</param>
        /// <returns><c>true</c> if the key was found, <c>false</c> otherwise.</returns>
        public virtual bool TryGetPropertyAt(int index, out PropertyKey key)
        {
            return PropertyStore.TryGetAt(index, out key);
        }

        /// <summary>
        /// Gets the index of the ShellProperty given a key.
        /// </summary>
        /// <param name="key">The ShellProperty key to retrieve.</param>
        /// <returns>
        /// The index of the ShellProperty. If no corresponding property is found,
        /// a negative value will be returned. In other words, to test the existence
        /// of a ShellProperty by key, simply check if the return value is negative.
        /// </returns>
        public virtual int GetPropertyIndex(PropertyKey key)
        {
            return PropertyStore.GetIndex(key);
        }

        /// <summary>
        /// Gets a value indicating whether the ShellProperty corresponding to the
        /// supplied PropertyKey is writable.
        /// </summary>
        /// <param name="key">The ShellProperty key to retrieve.</param>
        /// <returns><c>true</c> if the value is writable, else <c>false</c>.</returns>
        public virtual bool IsPropertyWritable(PropertyKey key)
        {
            return PropertyStore.IsWritable(key);
        }

        /// <summary>
        /// Sets the ShellProperty associated with the supplied key to the supplied value.
        /// If an ShellProperty with the given key does not exist, it is added.
        /// Otherwise, the existing ShellProperty value is updated.
        /// </summary>
        /// <param name="key">The ShellProperty key.</param>
        /// <param name="value">The ShellProperty value.</param>
        public virtual void SetPropertyValue(PropertyKey key, object value)
        {
            PropertyStore.SetValue(key, value);
        }

        /// <summary>
        /// Sets the ShellProperty associated with the supplied key to the supplied value.
        /// If an ShellProperty with the given key does not exist, it is added.
        /// Otherwise, the existing ShellProperty value is updated.
        /// </summary>
        /// <param name="property">The ShellProperty property.</param>
        /// <param name="value">The ShellProperty property value.</param>
        public void SetPropertyValue(PropertyDescription property, object value)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));
            SetPropertyValue(property.PropertyKey, value);
        }

        /// <summary>
        /// Commits the <see cref="PropertyStore"/> and saves any changes to the ShellProperty
        /// store that may have occurred. If the ShellProperty was opened read-only,
        /// then an exception is thrown; otherwise, any pending changes are saved to the
        /// store and the ShellProperty is closed.
        /// </summary>
        public virtual void CommitProperties()
        {
            PropertyStore.Commit();
        }

        protected virtual SFGAO HandleFileSystemSFGAO(SFGAO attributes)
        {
            return attributes;
        }

        protected virtual bool TryGetFileSystemValue(PropertyKey key, out object value)
        {
            value = null;
            var localPath = FileSystemPath;
            // Without a backing path, nothing is produced here and every lookup falls through to
            // the store.
            if (localPath == null)
                return false;

            // The SFGAO flags returned for a file-backed item are the stored flags plus
            // SFGAO_FILESYSTEM, plus SFGAO_FILESYSANCESTOR for folders, plus the flags mapped from
            // the file's attributes. PropertyStore is read directly here because going through
            // Attributes would recurse back into this method.
            if (key == System.SFGAOFlags)
            {
                var newFlags = PropertyStore.GetValue(key, SFGAO.SFGAO_NONE);
                newFlags |= SFGAO.SFGAO_FILESYSTEM;
                if (this is ShellFolder)
                {
                    newFlags |= SFGAO.SFGAO_FILESYSANCESTOR;
                }

                var attrFile = FileSystemEntry.GetAttributesByPath(localPath);
                // An attribute value of 0 is taken as "no attributes read", and then no mapped
                // flags are added.
                if (attrFile != 0)
                {
                    var combineFlags = ShellUtilities.FromAttributes(attrFile);
                    newFlags |= combineFlags;
                }

                // Subclasses can adjust the final flags through HandleFileSystemSFGAO before they
                // are returned.
                value = HandleFileSystemSFGAO(newFlags);
                return true;
            }
            
            if (key == PropertyStore.Moniker)
            {
                // A Moniker value is always produced for a file-backed item: the path when the
                // file exists, otherwise the integer error code. Callers must check the value's
                // type.
                if (IOUtilities.FileExists(localPath))
                {
                    value = localPath;
                }
                else
                {
                    value = ShellUtilities.E_FILE_NOT_FOUND;
                }
                return true;
            }

            // The date keys and the FileAttributes key return false when the file gives no value.
            // The lookup then falls through to the property store, so the MinValue defaults from
            // Initialize apply.
            if (key == System.DateModified)
            {
                var dateModified = IOUtilities.PathGetLastWriteTime(localPath);
                if (dateModified.HasValue)
                {
                    value = dateModified;
                    return true;
                }
                return false;
            }

            if (key == System.DateCreated)
            {
                var dateCreated = IOUtilities.PathGetCreationTime(localPath);
                if (dateCreated.HasValue)
                {
                    value = dateCreated;
                    return true;
                }
                return false;
            }

            if (key == System.DateAccessed)
            {
                var dateAccessed = IOUtilities.PathGetLastAccessTime(localPath);
                if (dateAccessed.HasValue)
                {
                    value = dateAccessed;
                    return true;
                }
                return false;
            }

            if (key == System.Size)
            {
                // Folders never report a size from the file system, so their Size comes from the
                // store or the 0 default.
                if (!IsFolder)
                {
                    var size = IOUtilities.PathGetSize(localPath);
                    if (size.HasValue)
                    {
                        value = size.Value;
                        return true;
                    }
                }
                return false;
            }

            if (key == System.PerceivedType)
            {
                value = IsFolder ? PERCEIVED.PERCEIVED_TYPE_FOLDER : ShellUtilities.GetPerceivedType(Path.GetExtension(localPath));
                return true;
            }

            if (key == System.ItemType)
            {
                // For files the extension is used as the item type, including its leading dot.
                // Example: "C:\a\b.txt" gives ".txt". An item without an extension gives an empty
                // string.
                value = IsFolder ? "Directory" : Path.GetExtension(localPath);
                return true;
            }

            if (key == System.FileName)
            {
                value = Path.GetFileName(localPath);
                return true;
            }

            if (key == System.FileAttributes)
            {
                var attributes = IOUtilities.PathGetAttributes(localPath);
                if (attributes.HasValue)
                {
                    value = attributes;
                    return true;
                }
                return false;
            }

            if (key == System.FileExtension)
            {
                value = Path.GetExtension(localPath);
                return true;
            }

            if (key == System.Kind)
            {
                value = KindList;
                return true;
            }

            if (key == PropertyStore.FileSystemPath)
            {
                value = localPath;
                return true;
            }

            return false;
        }

        protected internal virtual void MergeContextMenuTop(ShellFolder folder, IReadOnlyList<ShellItem> items, ShellMenu existingMenu, ShellMenu appendMenu)
        {
        }

        protected internal virtual void MergeContextMenuBottom(ShellFolder folder, IReadOnlyList<ShellItem> items, ShellMenu existingMenu, ShellMenu appendMenu)
        {
        }

        protected internal virtual void MergeContextMenu(ShellFolder folder, IReadOnlyList<ShellItem> items, ShellMenu existingMenu, ShellMenu appendMenu)
        {
        }

        protected internal virtual bool ShowDefaultContextMenu(IntPtr hwndOwner, IReadOnlyList<ShellItem> items) => true;

        protected internal virtual CMF ModifyContextMenuFlags(ShellFolder folder, IntPtr hwndOwner, IReadOnlyList<ShellItem> items, CMF flags) => flags;

        protected internal virtual void MergeViewMenu(ShellFolder folder, ShellMenu existingMenu, ShellMenu appendMenu)
        {
        }

        protected internal virtual void UnmergeViewMenu(ShellFolder folder, ShellMenu existingMenu, ShellMenu appendMenu)
        {
        }

        protected internal virtual bool MapContextMenuCommand(ShellFolder folder, IntPtr hwndOwner, string command, ref int inputId)
        {
            return false;
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <typeparam name="T">The expected type of the target value.</typeparam>
        /// <param name="key">The ShellProperty key.</param>
        /// <param name="value">
        /// When this method returns, the value associated with the specified key, if the
        /// key is found; otherwise, the default value for the type of the value parameter.
        /// This parameter is passed uninitialized.
        /// </param>
        /// <param name="provider">Optional provider</param>
        /// <returns><c>true</c> if the <see cref="ShellItem"/> has the <paramref name="key"/>, <c>false</c> otherwise</returns>
        public bool TryGetPropertyValue<T>(PropertyKey key, out T value, IFormatProvider provider = null)
        {
            // This returns false if the key is missing or if the conversion to T fails. In both
            // cases value is default(T).
            if (!TryGetPropertyValue(key, out object valueRaw))
            {
                value = default(T);
                return false;
            }

            return valueRaw.TryChangeType(provider, out value);
        }

        /// <summary>
        /// Gets the <see cref="object"/> value associated with the specified key.
        /// </summary>
        /// <param name="key">The ShellProperty key.</param>
        /// <param name="value">
        /// When this method returns, the value associated with the specified key, if the
        /// key is found; otherwise, the default value for the type of the value parameter.
        /// This parameter is passed uninitialized.
        /// </param>
        /// <returns><c>true</c> if the <see cref="ShellItem"/> has the <paramref name="key"/>, <c>false</c> otherwise</returns>
        public virtual bool TryGetPropertyValue(PropertyKey key, out object value)
        {
            // Lookup order matters here. Values taken from the backing file come first, then the
            // property store, then computed defaults, and last the shell's own property system.
            // Because of this, a value set in the store for a key that TryGetFileSystemValue
            // handles, such as Size or DateModified, is hidden while FileSystemPath is set.
            var localPath = FileSystemPath;
            if (localPath != null)
            {
                if (TryGetFileSystemValue(key, out value))
                {
                    return true;
                }
            }

            // Values that were set explicitly, including those from Initialize, are returned
            // before any of the computed fallbacks below.
            if (PropertyStore.TryGetValue(key, out value))
            {
                return true;
            }

            // If we still don't have the display name, then for a KeyShellItemId, we can use the value
            if (key == System.ItemNameDisplay)
            {
                // This is only reached when neither the file nor the store gave a display name.
                // The value of a KeyShellItemId is turned into text, and an empty result counts as
                // not found.
                if (Id is KeyShellItemId idKey)
                {
                    value = $"{idKey.Value}".Nullify();
                    return value != null;
                }
            }

            // Perceived type
            if (key == System.PerceivedType)
            {
                value = Perceived;
                return true;
            }

            if (key == System.Kind)
            {
                value = KindList;
                return true;
            }

            if (key == PropertyStore.SupportsIStream)
            {
                value = Attributes.HasFlag(SFGAO.SFGAO_STREAM);
                return true;
            }

            if (key == PropertyStore.AssociationElements)
            {
                var associations = AssociationElementList;
                // A progid and system association is only added for non-folders that have no
                // progid element yet, and only when ItemType is not empty. The extra set is built
                // fresh on each call, so AssociationElementList itself is never changed here.
                if (!IsFolder && !associations.Any(ae => ae.Type == ASSOCCLASS.ASSOCCLASS_PROGID_STR))
                {
                    var elem = ItemType.Nullify();
                    if (elem != null)
                    {
                        var newAssociations = new HashSet<AssociationElement>(associations)
                        {
                            new AssociationElement(ASSOCCLASS.ASSOCCLASS_PROGID_STR, elem),
                            new AssociationElement(ASSOCCLASS.ASSOCCLASS_SYSTEM_STR, elem),
                        };
                        // From elem, add an association based on perceived type
                        ShellUtilities.GetPerceivedType(elem, out string perceivedType);
                        // The perceived type string is added only when the shell returns one.
                        // Otherwise only the two ItemType-based entries are added.
                        if (!string.IsNullOrWhiteSpace(perceivedType))
                        {
                            newAssociations.Add(new AssociationElement(ASSOCCLASS.ASSOCCLASS_SYSTEM_STR, perceivedType));
                        }

                        associations = newAssociations;
                    }
                }

                // An empty association set is reported as not found rather than as an empty value.
                if (associations.Count == 0)
                    return false;
                value = associations;
                return true;
            }

            if (key == System.FileExtension)
            {
                value = ItemType;
                return true;
            }

            if (key == System.PropList.InfoTip)
            {
                value = new PropertyDescriptionList(PROPDESC_VIEW_FLAGS.PDVF_HIDELABEL, System.ItemNameDisplay);
                return true;
            }

            if (key == System.InfoTipText)
            {
                value = DisplayName;
                return true;
            }

            if (key == System.PropList.FileOperationPrompt)
            {
                value = new PropertyDescriptionList(System.ItemNameDisplay);
                return true;
            }

            if (key == System.PropList.PreviewTitle)
            {
                value = new PropertyDescriptionList(System.Title);
                return true;
            }

            if (key == System.PropList.PreviewDetails)
            {
                value = new PropertyDescriptionList(System.ItemNameDisplay, System.ItemTypeText);
                return true;
            }

            if (key == System.FileName)
            {
                value = DisplayName;
                return true;
            }

            // This shell fallback is only tried for items with a backing path when
            // ReadPropertiesFromShell is on. A failed lookup returns false at once. In that case
            // the FullDetails default below is never reached for such items.
            if (localPath != null && ReadPropertiesFromShell)
            {
                // Fallback on more native properties
                if (!PropertySystem.TryGetPathProperty(localPath, false, key, out PropVariant propVariant)) return false;
                // An empty variant or one that holds a COM object is treated as not found. The
                // variant is disposed on every path after it has been read.
                if (propVariant.VarType == 0 || propVariant.VarType == PropertyType.VT_UNKNOWN)
                {
                    propVariant.Dispose();
                    return false;
                }

                // Value is read before Dispose, because the variant must not be used after it is
                // freed.
                value = propVariant.Value;
                propVariant.Dispose();
                return true;
            }

            if (key == System.PropList.FullDetails)
            {
                // If we have a parent that has columns, return them
                var parent = Parent;
                if (parent != null)
                {
                    // Only the parent's visible columns are listed, in column order.
                    value = new PropertyDescriptionList(parent.Columns.Where(c => !c.IsHidden).Select(c => c.PropertyKey), PROPDESC_VIEW_FLAGS.PDVF_DEFAULT);
                }
                else
                {
                    value = new PropertyDescriptionList(System.ItemNameDisplay, System.ItemTypeText);
                }

                return true;
            }

            return false;
        }

        public string GetNullifiedPropertyValue(PropertyKey key)
        {
            return GetNullifiedPropertyValue(key, null, null);
        }

        public string GetNullifiedPropertyValue(PropertyKey key, string defaultValue)
        {
            return GetNullifiedPropertyValue(key, null, defaultValue);
        }

        public virtual string GetNullifiedPropertyValue(PropertyKey key, IFormatProvider provider, string defaultValue)
        {
            // The key is not found, so the default is used. A stored null gives null, not the
            // default. A value that is not a string also gives the default, and is never
            // formatted.
            if (!TryGetPropertyValue(key, out object value))
                return defaultValue;
            if (value == null)
                return null;
            if (!(value is string))
                return defaultValue;
            // Whitespace-only strings are nullified after formatting.
            return string.Format(provider, "{0}", value).Nullify();
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">The ShellProperty key.</param>
        /// <param name="defaultValue">The default value to return if the shell prop value is not found or null</param>
        /// <returns>The value associated with the specified key, if the key is found; otherwise, the default value for the type of the value parameter.</returns>
        public virtual object GetPropertyValue(PropertyKey key, object defaultValue)
        {
            if (!TryGetPropertyValue(key, out object value))
                return defaultValue;
            return value;
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <typeparam name="T">The expected type of the target value.</typeparam>
        /// <param name="key">The ShellProperty key.</param>
        /// <param name="defaultValue">The default value to return if the shell prop value is not found or null.</param>
        /// <returns>The value associated with the specified key, converted to type T if conversion succeeded, otherwise return default value.</returns>
        public virtual T GetPropertyValue<T>(PropertyKey key, T defaultValue)
        {
            if (!TryGetPropertyValue(key, out object valueRaw))
                return defaultValue;

            // A value that cannot be converted to T is treated like a missing one, and the default
            // is returned.
            if (!valueRaw.TryChangeType(out T value))
                return defaultValue;
            
            return value;
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <typeparam name="T">The expected type of the target value.</typeparam>
        /// <param name="key">The ShellProperty key.</param>
        /// <param name="defaultValue">The default value to return if the shell prop value is not found or null.</param>
        /// <returns>The value associated with the specified key, converted to type T if conversion succeeded, otherwise return default value.</returns>
        public virtual T GetPropertyValue<T>(PropertyKey key, Func<T> defaultValue)
        {
            // The factory is checked up front, so a null factory throws even when the key exists.
            if (defaultValue == null)
                throw new ArgumentNullException(nameof(defaultValue));

            if (!TryGetPropertyValue(key, out object valueRaw))
                return defaultValue();

            if (!valueRaw.TryChangeType(out T value))
                return defaultValue();

            return value;
        }

        public override string ToString() => DisplayName;

        /// <summary>
        /// Compares two ID absolute pidl.
        /// </summary>
        /// <param name="other">Right object to compare</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The Compare result to output</param>
        /// <returns>Returns <c>true</c> if compare was successful, <c>false</c> otherwise </returns>
        protected virtual bool TryCompare(ShellItem other, ShellFolderColumn column, out CompareIdReturnValue value)
        {
            if (other == null)
                throw new ArgumentNullException(nameof(other));
            if (column == null)
                throw new ArgumentNullException(nameof(column));

            var leftValue = TryGetPropertyValue(column.PropertyKey, out object valueLeft);
            var rightValue = other.TryGetPropertyValue(column.PropertyKey, out object valueRight);

            // An item with no value for the column sorts after one that has a value. Two items
            // that both lack it compare as equal.
            if (!leftValue)
            {
                if (!rightValue)
                {
                    value = CompareIdReturnValue.LeftEqualsRight;
                    return true;
                }

                value = CompareIdReturnValue.LeftFollowsRight;
                return true;
            }

            if (!rightValue)
            {
                value = CompareIdReturnValue.LeftPrecedesRight;
                return true;
            }

            // A value that is present but not IComparable is ranked like a missing value. It sorts
            // after a comparable one, and two such values count as equal.
            var rightComparable = valueRight as IComparable;
            var leftComparable = valueLeft as IComparable;
            if (leftComparable == null)
            {
                if (rightComparable == null)
                {
                    value = CompareIdReturnValue.LeftEqualsRight;
                    return true;
                }

                value = CompareIdReturnValue.LeftFollowsRight;
                return true;
            }

            if (rightComparable == null)
            {
                value = CompareIdReturnValue.LeftPrecedesRight;
                return true;
            }

            int comparison;
            // CompareTo throws when the two values have different runtime types, for example an
            // int against a string. That case is reported as Unspecified and false, so the caller
            // can fall back.
            try
            {
                comparison = leftComparable.CompareTo(rightComparable);
            }
            catch
            {
                value = CompareIdReturnValue.Unspecified;
                return false;
            }

            if (comparison > 0)
            {
                value = CompareIdReturnValue.LeftFollowsRight;
                return true;
            }

            if (comparison < 0)
            {
                value = CompareIdReturnValue.LeftPrecedesRight;
                return true;
            }

            value = CompareIdReturnValue.LeftEqualsRight;
            return true;
        }

        /// <summary>
        /// Compare two ID absolute pidl using all fields.
        /// </summary>
        /// <param name="other">Right object to compare</param>
        /// <param name="value">The Compare result to output</param>
        /// <returns>Returns <c>true</c> if compare was successful, <c>false</c> otherwise </returns>
        protected virtual bool TryCompareAllFields(ShellItem other, out CompareIdReturnValue value)
        {
            if (other == null)
                throw new ArgumentNullException(nameof(other));

            var parent = Parent;

            if (parent == null)
            {
                value = CompareIdReturnValue.Unspecified;
                return false;
            }

            // With no columns there is nothing to compare on, so the result is Unspecified and
            // false.
            if (parent.Columns.Count == 0)
            {
                value = CompareIdReturnValue.Unspecified;
                return false;
            }

            // The first column gives the starting result. Every later column is compared in turn,
            // and any failed comparison makes the whole call return false.
            if (!TryCompare(other, parent.Columns[0], out value))
                return false;

            foreach (var column in parent.Columns.Skip(1))
            {
                if (!TryCompare(other, column, out var subValue))
                    return false;
                
                // A later column that disagrees with the first column's result ends the loop at
                // once with LeftPrecedesRight. LeftEqualsRight is returned only when every column
                // gave the same result as the first one.
                if (value != subValue)
                {
                    value = CompareIdReturnValue.LeftPrecedesRight;
                    return true;
                }
            }

            value = CompareIdReturnValue.LeftEqualsRight;
            return true;
        }

        /// <summary>
        /// Compares two ID absolute <see cref="ShellItemIdList" />.
        /// </summary>
        /// <param name="other">Right object to compare</param>
        /// <param name="options">The options.</param>
        /// <param name="value">The Compare result to output</param>
        /// <returns>Returns <c>true</c> if compare was successful, <c>false</c> otherwise </returns>
        public virtual bool TryCompare(ShellItem other, SHCIDS options, out CompareIdReturnValue value)
        {
            if (other == null) throw new ArgumentNullException(nameof(other));
            // Folders always sort before non-folders, whatever the column or options. Column
            // values are only compared when both items are folders or both are not.
            if (IsFolder)
            {
                if (!other.IsFolder)
                {
                    value = CompareIdReturnValue.LeftPrecedesRight;
                    return true;
                }
            }
            else if (other.IsFolder)
            {
                value = CompareIdReturnValue.LeftFollowsRight;
                return true;
            }

            // SHCIDS_ALLFIELDS wins over the column bits, so the column index is then ignored.
            if ((options & SHCIDS.SHCIDS_ALLFIELDS) == SHCIDS.SHCIDS_ALLFIELDS)
                return TryCompareAllFields(other, out value);

            var parent = Parent;
            var column = (int)(options & SHCIDS.SHCIDS_COLUMNMASK);
            // The column index comes from the low bits of the options, masked by
            // SHCIDS_COLUMNMASK. It must point inside the parent's Columns, and a null parent also
            // fails. Example: options with column bits 2 and three columns selects Columns[2].
            // With two columns it returns Unspecified and false.
            if (!(parent != null && column < parent.Columns.Count) || column < 0)
            {
                value = CompareIdReturnValue.Unspecified;
                return false;
            }
            
            var col = parent.Columns[column];
            return TryCompare(other, col, out value);
        }

        /// <summary>
        /// This correspond to the shell function IOUtilities.PathRefreshExplorer with a message IOUtilities.SHCNE.SHCNE_UPDATEDIR
        /// </summary>
        public void RefreshShellViews() => RefreshShellViews(RefreshViewsOptions.None);

        /// <summary>
        /// This correspond to the shell function IOUtilities.PathRefreshExplorer with a message IOUtilities.SHCNE.SHCNE_UPDATEDIR
        /// </summary>
        public virtual void RefreshShellViews(RefreshViewsOptions options)
        {
            // A non-folder refreshes its parent's views. An item without a parent refreshes
            // nothing.
            if (IsFolder)
            {
                IpcServer.Default.RefreshShellViews(IdList.Data, options);
            }
            else
            {
                Parent?.RefreshShellViews(options);
            }
        }

        /// <summary>
        /// Reset the <see cref="Thumbnail"/> for this item.
        /// </summary>
        public virtual void ResetShellThumbnail() => IpcServer.Default.ResetShellThumbnail(true, IdList.Data);

        protected virtual void OnAssociationElementListChanged(object sender, EventArgs e)
        {
        }

        protected internal virtual void OnMenuInvoke(ShellMenuInvokeEventArgs e)
        {
        }

        protected internal virtual void OnDragDropTarget(DragDropTargetEventArgs e)
        {
        }

        /// <summary>
        /// This snapshots the current values of the listed keys into another store. ParsingName and
        /// ParsingPath are always written, even when null. The other keys are copied only when a
        /// value resolves.
        /// </summary>
        protected internal virtual void FreezePropertyStore(PropertyStore frozenStore)
        {
            if (frozenStore == null) throw new ArgumentNullException(nameof(frozenStore));
            frozenStore.SetValue(System.ParsingName, ParsingName);
            frozenStore.SetValue(System.ParsingPath, FullParsingName);
            CopyPropertyValue(System.ItemNameDisplay, frozenStore);
            CopyPropertyValue(System.FileName, frozenStore);
            CopyPropertyValue(System.PerceivedType, frozenStore);
            CopyPropertyValue(System.Size, frozenStore);
            CopyPropertyValue(System.ItemType, frozenStore);
            CopyPropertyValue(System.DateModified, frozenStore);
            CopyPropertyValue(System.DateCreated, frozenStore);
            CopyPropertyValue(System.DateAccessed, frozenStore);
            CopyPropertyValue(System.SFGAOFlags, frozenStore);
            CopyPropertyValue(System.FileAttributes, frozenStore);
            CopyPropertyValue(System.FileExtension, frozenStore);
            CopyPropertyValue(System.Kind, frozenStore);
            CopyPropertyValue(System.PropList.InfoTip, frozenStore);
            CopyPropertyValue(System.InfoTipText, frozenStore);
            CopyPropertyValue(System.PropList.FileOperationPrompt, frozenStore);
            CopyPropertyValue(System.PropList.PreviewTitle, frozenStore);
            CopyPropertyValue(System.PropList.PreviewDetails, frozenStore);
            CopyPropertyValue(System.PropList.FullDetails, frozenStore);
            CopyPropertyValue(System.LayoutPattern.ContentViewModeForBrowse, frozenStore);
            CopyPropertyValue(System.PropList.ContentViewModeForBrowse, frozenStore);
            // The FileSystemPath key is copied only when a path is set, because its value only
            // comes from TryGetFileSystemValue.
            if (!string.IsNullOrEmpty(FileSystemPath))
            {
                CopyPropertyValue(PropertyStore.FileSystemPath, frozenStore);
            }
        }

        private void CopyPropertyValue(PropertyKey key, PropertyStore store)
        {
            // Keys with no resolvable value are left out of the target store, not written as null.
            if (TryGetPropertyValue(key, out var value))
            {
                store.SetValue(key, value);
            }
        }

        /// <summary>
        /// Notifies shell explorer that we need to refresh the attribute for this item.
        /// </summary>
        public virtual void NotifyAttributes()
        {
            ShellUtilities.ChangeNotify(SHCNE.SHCNE_ATTRIBUTES, SHCNF.SHCNF_IDLIST, IdList);
        }

        /// <summary>
        /// Notifies shell explorer that we need to update this item (a file or a folder)
        /// </summary>
        public virtual void NotifyUpdate()
        {
            // Folders send directory events and other items send item events. This follows
            // IsFolder, which is read from the SFGAO flags, not from the object's type.
            if (IsFolder)
            {
                ShellUtilities.ChangeNotify(SHCNE.SHCNE_UPDATEDIR, SHCNF.SHCNF_IDLIST, IdList);
            }
            else
            {
                ShellUtilities.ChangeNotify(SHCNE.SHCNE_UPDATEITEM, SHCNF.SHCNF_IDLIST, IdList);
            }
        }

        /// <summary>
        /// Notifies shell explorer that we need to create this item (a file or a folder)
        /// </summary>
        public virtual void NotifyCreate()
        {
            if (IsFolder)
            {
                ShellUtilities.ChangeNotify(SHCNE.SHCNE_MKDIR, SHCNF.SHCNF_IDLIST, IdList);
            }
            else
            {
                ShellUtilities.ChangeNotify(SHCNE.SHCNE_CREATE, SHCNF.SHCNF_IDLIST, IdList);
            }
        }

        /// <summary>
        /// Notifies shell explorer that we need to create this item (a file or a folder) is deleted
        /// </summary>
        public virtual void NotifyDelete()
        {
            if (IsFolder)
            {
                ShellUtilities.ChangeNotify(SHCNE.SHCNE_RMDIR, SHCNF.SHCNF_IDLIST, IdList);
            }
            else
            {
                ShellUtilities.ChangeNotify(SHCNE.SHCNE_DELETE, SHCNF.SHCNF_IDLIST, IdList);
            }
        }

        /// <summary>
        /// Notifies shell explorer that we need to rename this item.
        /// </summary>
        /// <param name="newId">The new name of this item.</param>
        public void NotifyRename(ShellItemId newId)
        {
            if (newId == null)
                throw new ArgumentNullException(nameof(newId));
            // The new id list reuses this item's parent id list. Only the last id changes, so the
            // item stays in the same folder.
            var newIdlist = new ShellItemIdList(IdList.Parent, newId);
            NotifyRename(newIdlist);
        }

        /// <summary>
        /// Notifies shell explorer that we need to rename this item.
        /// </summary>
        /// <param name="newIdList">The new IdList of this item.</param>
        public virtual void NotifyRename(ShellItemIdList newIdList)
        {
            if (newIdList == null)
                throw new ArgumentNullException(nameof(newIdList));

            // Folders and items use different rename events. The old and new id lists are both
            // passed, in that order.
            if (IsFolder)
            {
                ShellUtilities.ChangeNotify(SHCNE.SHCNE_RENAMEFOLDER, SHCNF.SHCNF_IDLIST, IdList, newIdList);
            }
            else
            {
                ShellUtilities.ChangeNotify(SHCNE.SHCNE_RENAMEITEM, SHCNF.SHCNF_IDLIST, IdList, newIdList);
            }
        }
    }
}
