namespace callback.ShellBoost.Core.WindowsShell
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Windows.Media;
    using callback.ShellBoost.Core.Ipc;
    using callback.ShellBoost.Core.Utilities;
    using callback.ShellBoost.Core.WindowsPropertySystem;
    using ShellN;

    /// <summary>
    /// Represents a shell item (IShellItem).
    /// </summary>
    public class Item : IWithIdList
    {
        private readonly Lazy<ShellItemIdList> _idList;
        internal readonly IShellItem _item;

        internal Item(IShellItem item)
        {
            this._item = item;
            // The IDLIST is computed only on first access and cached. The true argument makes that
            // first computation thread-safe, and throwOnError is false, so a failure gives a null
            // IdList instead of an exception.
            this._idList = new Lazy<ShellItemIdList>(() => this.GetIdList(false), true);
        }

        /// <summary>
        /// Gets the underlying native object.
        /// </summary>
        [Browsable(false)]
        public object NativeObject => this._item;

        /// <summary>
        /// Gets the IDLIST associated with this item.
        /// </summary>
        public ShellItemIdList IdList => this._idList.Value;

        /// <summary>
        /// Gets the index if constructed from iterating on a folder.
        /// </summary>
        public int Index { get; internal set; }

        /// <summary>
        /// The shell attributes (SFGAO) of this item.
        /// </summary>
        public SFGAO Attributes
        {
            get
            {
                SFGAO attributes;
                // int.MaxValue asks for every attribute bit except the sign bit, so a single call
                // returns all the attributes the item reports.
                this._item.GetAttributes((SFGAO)int.MaxValue, out attributes);
                return attributes;
            }
        }

        /// <summary>
        /// The cloud status of this item.
        /// </summary>
        public PLACEHOLDER_STATES? PlaceholderStatus =>
            this.TryGetPropertyValue(System.FilePlaceholderStatus, out PLACEHOLDER_STATES value) ? (PLACEHOLDER_STATES?)value : null;

        /// <summary>
        /// The cloud synchronization status of this item.
        /// </summary>
        [ShellBrowsable("ReadOnlyObjectEditor")]
        public SYNC_TRANSFER_STATUS? SyncTransferStatus
        {
            get
            {
                // The volatile-only store is read with throwOnError false, so a missing store or a
                // missing key gives null instead of an exception.
                var props = GetPropertiesAsDictionary(GETPROPERTYSTOREFLAGS.GPS_VOLATILEPROPERTIESONLY, false);
                if (props == null)
                {
                    return null;
                }

                if (!props.TryGetValue(System.SyncTransferStatus, out var value))
                {
                    return null;
                }

                return Conversions.TryChangeType(value, out SYNC_TRANSFER_STATUS status) ? (SYNC_TRANSFER_STATUS?)status : null;
            }

            set
            {
                // Writing needs a read-write store. If the store cannot be opened, the assignment
                // is silently ignored.
                var props = GetPropertiesAsDictionary(
                    GETPROPERTYSTOREFLAGS.GPS_READWRITE | GETPROPERTYSTOREFLAGS.GPS_VOLATILEPROPERTIESONLY, false);
                if (props == null)
                {
                    return;
                }

                if (value != null)
                {
                    // The value is written through the dictionary returned by GetProperties.
                    // Whether this reaches the item depends on that dictionary writing through to
                    // the store.
                    props[System.SyncTransferStatus] = value.Value;
                }
                else
                {
                    // Assigning null removes the property instead of storing an empty value.
                    props.Remove(System.SyncTransferStatus);
                }
            }
        }

        /// <summary>
        /// The file attributes if this item is a filesystem item.
        /// </summary>
        public FileAttributes? FileAttributes =>
            this.TryGetPropertyValue(System.FileAttributes, out FileAttributes value) ? (FileAttributes?)value : null;

        /// <summary>
        /// The file size if this item is a filesystem item.
        /// </summary>
        public long? Size =>
            this.TryGetPropertyValue(System.Size, out long value) ? (long?)value : null;

        /// <summary>
        /// The file last access timestamp if this item is a filesystem item.
        /// </summary>
        public DateTime? DateAccessed =>
            this.TryGetPropertyValue(System.DateAccessed, out DateTime value) ? (DateTime?)value : null;

        /// <summary>
        /// The file creation timestamp if this item is a filesystem item.
        /// </summary>
        public DateTime? DateCreated =>
            this.TryGetPropertyValue(System.DateCreated, out DateTime value) ? (DateTime?)value : null;

        /// <summary>
        /// The file last modified timestamp if this item is a filesystem item.
        /// </summary>
        public DateTime? DateModified =>
            this.TryGetPropertyValue(System.DateModified, out DateTime value) ? (DateTime?)value : null;

        /// <summary>
        /// Gets a value indicating whether this item is a folder (and thus SFGAO_FOLDER is defined and set in its attributes).
        /// </summary>
        public bool IsFolder => this.Attributes.HasFlag(SFGAO.SFGAO_FOLDER);

        /// <summary>
        /// Gets a value indicating whether this item is hidden (and thus SFGAO_HIDDEN is defined and set in its attributes).
        /// </summary>
        public bool IsHidden => this.Attributes.HasFlag(SFGAO.SFGAO_HIDDEN);

        /// <summary>
        /// Gets a value indicating whether this item is readonly (and thus SFGAO_READONLY is defined and set in its attributes).
        /// </summary>
        public bool IsReadOnly => this.Attributes.HasFlag(SFGAO.SFGAO_READONLY);

        /// <summary>
        /// Gets a boolean indicating whether this item is a folder in the filesystem (as defined by its SIGDN_FILESYSPATH).
        /// </summary>
        public bool IsFileSystemFolder => this.SIGDN_FILESYSPATH is string p && IOUtilities.PathIsDirectory(p);

        /// <summary>
        /// Gets the SIGDN_NORMALDISPLAY string from the IShellItem.
        /// </summary>
        public string SIGDN_NORMALDISPLAY
        {
            get
            {
                this._item.GetDisplayName(SIGDN.SIGDN_NORMALDISPLAY, out var name);
                return name;
            }
        }

        /// <summary>
        /// Gets the SIGDN_DESKTOPABSOLUTEEDITING string from the IShellItem.
        /// </summary>
        public string SIGDN_DESKTOPABSOLUTEEDITING
        {
            get
            {
                this._item.GetDisplayName(SIGDN.SIGDN_DESKTOPABSOLUTEEDITING, out var name);
                return name;
            }
        }

        /// <summary>
        /// Gets the SIGDN_DESKTOPABSOLUTEPARSING string from the IShellItem.
        /// </summary>
        public string SIGDN_DESKTOPABSOLUTEPARSING
        {
            get
            {
                this._item.GetDisplayName(SIGDN.SIGDN_DESKTOPABSOLUTEPARSING, out var name);
                return name;
            }
        }

        /// <summary>
        /// Gets the SIGDN_FILESYSPATH string from the IShellItem.
        /// </summary>
        public string SIGDN_FILESYSPATH
        {
            get
            {
                this._item.GetDisplayName(SIGDN.SIGDN_FILESYSPATH, out var name);
                return name;
            }
        }

        /// <summary>
        /// Gets the SIGDN_URL string from the IShellItem.
        /// </summary>
        public string SIGDN_URL
        {
            get
            {
                this._item.GetDisplayName(SIGDN.SIGDN_URL, out var name);
                return name;
            }
        }

        /// <summary>
        /// Gets the parent item if any (can return null if no parent).
        /// </summary>
        [Browsable(false)]
        public Folder ParentItem
        {
            get
            {
                this._item.GetParent(out var native);
                try
                {
                    // Folder construction can throw for some parents. Any failure is reported as
                    // "no parent" rather than as an exception.
                    return native != null ? new Folder(native) : null;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the display name specified by the SIGDN type parameter.
        /// </summary>
        /// <param name="type">The SIGDN type.</param>
        /// <returns>The display name specified by the SIGDN type parameter.</returns>
        public string GetDisplayName(SIGDN type)
        {
            this._item.GetDisplayName(type, out var name);
            return name;
        }

        /// <summary>
        /// Compares the item with another item, returning a value indicating their relative order.
        /// </summary>
        /// <param name="shellItem">The item to compare to. May be a managed or a native object.</param>
        /// <param name="comparison">One of SICHINTF values that determines the type of comparison.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <remarks>See <see href="https://msdn.microsoft.com/en-us/library/windows/desktop/bb761840.aspx" />.</remarks>
        /// <returns>Less than 0 if should be ranked before the <paramref name="shellItem"/>, greater than 0 if should be ranked after, or 0 if they are equal.</returns>
        /// <exception cref="ArgumentException">shellItem</exception>
        public int Compares(
            object shellItem, SICHINTF comparison = SICHINTF.SICHINT_DISPLAY, bool throwOnError = true)
        {
            // The equality short-circuit returns 0 before the argument is validated, so an equal
            // argument never reaches the type check below.
            if (this.Equals(shellItem))
            {
                return 0;
            }

            // Both a raw IShellItem and a managed Item are accepted. The managed wrapper is
            // unwrapped to its native item before the native Compare.
            if (!(shellItem is IShellItem native))
            {
                if (shellItem is Item item)
                {
                    native = item._item;
                }
                else
                {
                    throw new ArgumentException(null, nameof(shellItem));
                }
            }

            // If throwOnError is false and Compare fails, order is returned as left by the failed
            // call.
            this._item.Compare(native, comparison, out var order).ThrowOnError(throwOnError);
            return order;
        }

        /// <summary>
        /// Gets the property value for the given property key.
        /// </summary>
        /// <typeparam name="T">The type of the property to get.</typeparam>
        /// <param name="key">The model PROPERTYKEY.</param>
        /// <param name="defaultValue">The default value to return if no property value is available.</param>
        /// <returns>if the value is available, the value according to the type; otherwise, the default value of type T.</returns>
        public T GetPropertyValue<T>(
            PropertyKey key, T defaultValue = default)
        {
            if (this.TryGetPropertyValue(key, out T value))
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Tries to get the property value for the given property key.
        /// </summary>
        /// <typeparam name="T">The type of the property to get.</typeparam>
        /// <param name="key">The model PROPERTYKEY.</param>
        /// <param name="value">When this method returns, the requested property value if set and of type T; otherwise, the default value of type T. </param>
        /// <returns>true if the property is set and  of type T; otherwise, false.</returns>
        public bool TryGetPropertyValue<T>(
            PropertyKey key, out T value)
        {
            if (!this.TryGetPropertyValue(key, out object val))
            {
                value = default;
                return false;
            }

            // The raw value is present, but false is still returned when it cannot be converted to
            // T, so a set but incompatible property looks the same as a missing one.
            return Conversions.TryChangeType(val, out value);
        }

        /// <summary>
        /// Tries to get the property value for the given property key.
        /// </summary>
        /// <param name="key">The model PROPERTYKEY.</param>
        /// <param name="value">When this method returns, the requested property converted to the appropriate CLR value type if set; otherwise, null. </param>
        /// <returns>true if the property is set; otherwise, false.</returns>
        public bool TryGetPropertyValue(PropertyKey key, out object value) =>
            this.TryGetPropertyValue(key, GETPROPERTYSTOREFLAGS.GPS_DEFAULT, out value);

        /// <summary>
        /// Tries to get the property value for the given property key.
        /// </summary>
        /// <param name="key">The model PROPERTYKEY.</param>
        /// <param name="flags">The property store flags.</param>
        /// <param name="value">When this method returns, the requested property converted to the appropriate CLR value type if set; otherwise, null. </param>
        /// <returns>true if the property is set; otherwise, false.</returns>
        public bool TryGetPropertyValue(PropertyKey key, GETPROPERTYSTOREFLAGS flags, out object value) =>
            TryGetPropertyValue(GetPropertyStore(this._item, flags, false), key, false, out value);

        /// <summary>
        /// Gets all the properties.
        /// </summary>
        /// <returns>A list of properties.</returns>
        public IReadOnlyList<Property> Properties => this.GetProperties(GETPROPERTYSTOREFLAGS.GPS_DEFAULT, false);

        /// <summary>
        /// Gets all the properties as a dictionary where the key is the PROPERTYKEY.
        /// </summary>
        /// <returns>A dictionary of property keys and value.</returns>
        public IDictionary<PropertyKey, object> PropertiesAsDictionary => this.GetPropertiesAsDictionary(GETPROPERTYSTOREFLAGS.GPS_DEFAULT, false);

        /// <summary>
        /// Gets all the named properties.
        /// </summary>
        /// <returns>A list of properties.</returns>
        public IReadOnlyList<NamedProperty> NamedProperties => this.GetNamedProperties(false);

        /// <summary>
        /// Gets all the named properties as a dictionary where the key is the name of the property.
        /// </summary>
        /// <returns>A dictionary of property keys and value.</returns>
        public IDictionary<string, object> NamedPropertiesAsDictionary => this.GetNamedPropertiesAsDictionary(false);

        /// <summary>
        /// Gets all the properties.
        /// </summary>
        /// <param name="flags">The property store flags.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>A list of properties.</returns>
        public IReadOnlyList<Property> GetProperties(
            GETPROPERTYSTOREFLAGS flags = GETPROPERTYSTOREFLAGS.GPS_DEFAULT, bool throwOnError = true) =>
            GetProperties(GetPropertyStore(this._item, flags, throwOnError), false);

        /// <summary>
        /// Gets all the properties as a dictionary where the key is the PROPERTYKEY.
        /// </summary>
        /// <param name="flags">The property store flags.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>A dictionary of property keys and value.</returns>
        public IDictionary<PropertyKey, object> GetPropertiesAsDictionary(
            GETPROPERTYSTOREFLAGS flags = GETPROPERTYSTOREFLAGS.GPS_DEFAULT, bool throwOnError = true) =>
            GetPropertyStore(this._item, flags, throwOnError).GetProperties();

        /// <summary>
        /// Gets all the named properties.
        /// </summary>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>A list of properties.</returns>
        public IReadOnlyList<NamedProperty> GetNamedProperties(bool throwOnError = true) =>
            GetNamedProperties(GetNamedPropertyStore(this._item, throwOnError), false);

        /// <summary>
        /// Gets all the named properties as a dictionary where the key is the name of the property.
        /// </summary>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>A dictionary of property keys and value.</returns>
        public IDictionary<string, object> GetNamedPropertiesAsDictionary(bool throwOnError = true) =>
            GetNamedPropertyStore(this._item, throwOnError).GetProperties();

        /// <summary>
        /// Gets the icon of the item as an ImageSource.
        /// </summary>
        /// <param name="shil">The Shell Image List to use.</param>
        /// <returns>The icon of the item.</returns>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Never null")]
        public ImageSource GetIconAsImageSource(SHIL shil) => this._item.GetItemIconAsImageSource(shil);

        /// <summary>
        /// Gets the thumbnail of the item as an ImageSource.
        /// </summary>
        /// <param name="size">The size of the thumbnail. Use 0 for the system thumbnail size.</param>
        /// <param name="flags">The WTS flags.</param>
        /// <returns>The thumbnail of the item.</returns>
        public ImageSource GetThumbnailAsImageSource(int size = 0, WTS_FLAGS flags = WTS_FLAGS.WTS_NONE) =>
            this.GetThumbnail(size, flags, true, false)?.GetImageSource(null, null, false);

        /// <summary>
        /// Gets the icon of the item as a Icon.
        /// </summary>
        /// <param name="shil">The Shell Image List to use.</param>
        /// <returns>The icon of the item.</returns>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Never null")]
        public Icon GetIconAsIcon(SHIL shil) => this._item.GetItemIconAsIcon(shil);

        /// <summary>
        /// Gets the thumbnail of the item.
        /// </summary>
        /// <param name="size">The size of the thumbnail. Use 0 for the system thumbnail size.</param>
        /// <param name="flags">The WTS flags.</param>
        /// <param name="preloadBitmap">Indicates if the thumbnail bitmap should be preloaded.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>The thumbnail object.</returns>
        public Thumbnail GetThumbnail(
            int size = 0, WTS_FLAGS flags = WTS_FLAGS.WTS_NONE, bool preloadBitmap = false,
            bool throwOnError = true) =>
            Thumbnail.Get(this, size, flags, preloadBitmap, throwOnError);

        /// <summary>
        /// Creates a menu representing the item.
        /// </summary>
        /// <param name="options">One or more option flags.</param>
        /// <param name="flags">The CMF flags.</param>
        /// <param name="dataObject">A data object having a HDROP defining the item to use or null if it should use the item itself.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>The menu.</returns>
        public Menu GetNewMenu(
            BuildMenuOptions options = BuildMenuOptions.None, CMF flags = CMF.CMF_NORMAL, IDataObject dataObject = null,
            bool throwOnError = true) =>
            Menu.NewFromIDList(this, options, flags, dataObject, throwOnError);

        /// <summary>
        /// Creates a context menu representing the item.
        /// </summary>
        /// <param name="options">One or more option flags.</param>
        /// <param name="context">The binding context if required by the implementation of the share folder.</param>
        /// <param name="flags">The context menu flags.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>The menu.</returns>
        public Menu GetContextMenu(
            BuildMenuOptions options = BuildMenuOptions.None, IBindCtx context = null, CMF flags = CMF.CMF_NORMAL,
            bool throwOnError = true) =>
            Menu.ContextFromItem(this, options, context, flags, throwOnError);

        /// <summary>
        /// Starts a view for this item using the standard host mechanism. For folders, this opens the shell window. For files, this shows the Open with dialog.
        /// </summary>
        /// <param name="options">One or more option flags.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>The process ID or zero if swapped to an existing process.</returns>
        public int OpenView(OFASI options = OFASI.OFASI_NONE, bool throwOnError = true) =>
            Utilities.Extensions.OpenView(this, options, throwOnError);

        /// <summary>
        /// Opens a stream for the IStream interface.
        /// </summary>
        /// <param name="context">An optional binding context.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>The stream.</returns>
        public IStream OpenNativeStream(IBindCtx context = null, bool throwOnError = true)
        {
            this._item.BindToHandler(context, BHID.BHID_Stream, typeof(IStream).GUID, out var native).ThrowOnError(
                throwOnError);
            return (IStream)native;
        }

        /// <summary>
        /// Opens a stream for the System.IO.Stream interface.
        /// </summary>
        /// <param name="context">An optional binding context.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>The stream.</returns>
        public Stream OpenStream(IBindCtx context = null, bool throwOnError = true)
        {
            var native = this.OpenNativeStream(context, throwOnError);
            return native != null ? new StreamOnIStream(native) : null;
        }

        /// <summary>
        /// Opens a stream for the System.IO.Stream interface.
        /// </summary>
        /// <param name="mode">File mode.</param>
        /// <param name="access">File access mode.</param>
        /// <param name="share">File share mode.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>The stream.</returns>
        public Stream OpenStream(
            FileMode mode = FileMode.Open, FileAccess access = FileAccess.Read, FileShare share = FileShare.Read,
            bool throwOnError = true)
        {
            // CreateNew is checked by hand for filesystem items: if the parsed path already
            // exists, an IOException is raised with HRESULT 0x800700B7. Non-filesystem items skip
            // this check.
            if (mode == FileMode.CreateNew)
            {
                if (this.Attributes.HasFlag(SFGAO.SFGAO_FILESYSTEM))
                {
                    var parsingName = this.SIGDN_DESKTOPABSOLUTEPARSING;
                    if (FileSystemEntry.ExistsByPath(parsingName))
                    {
                        throw new IOException("The file '" + parsingName + "' already exists.", unchecked((int)0x800700B7));
                    }
                }
            }

            // The mode, access and share values travel to the handler through the bind context. If
            // the context cannot be created without throwing, null is returned.
            var context = ShellUtilities.CreateBindCtx(mode, access, share, throwOnError);
            if (context == null)
            {
                return null;
            }

            var stream = this.OpenStream(context, throwOnError);
            // Append and Truncate are applied after opening by seeking to the end or setting the
            // length to 0. A null stream, possible when throwOnError is false, is passed through
            // unchanged.
            if (mode == FileMode.Append)
            {
                stream?.Seek(0, SeekOrigin.End);
            }
            else if (mode == FileMode.Truncate)
            {
                stream?.SetLength(0);
            }

            return stream;
        }

        /// <summary>
        /// Opens a stream for the System.IO.Stream interface for reading.
        /// </summary>
        /// <param name="share">File share mode.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>The stream.</returns>
        public Stream OpenRead(FileShare share = FileShare.Read, bool throwOnError = true) =>
            this.OpenStream(FileMode.Open, FileAccess.Read, share, throwOnError);

        /// <summary>
        /// Opens a stream for the System.IO.Stream interface for writing.
        /// </summary>
        /// <param name="share">File share mode.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>The stream.</returns>
        public Stream OpenWrite(FileShare share = FileShare.None, bool throwOnError = true) =>
            this.OpenStream(FileMode.OpenOrCreate, FileAccess.Write, share, throwOnError);

        /// <summary>
        /// Returns an object corresponding to a requested interface, as identified by a reference to GUID, for the handler that's identified by a given BHID.
        /// </summary>
        /// <param name="bhid">One of the BHID_ values that specifies the requested handler.</param>
        /// <param name="iid">The requested GUID (see example).</param>
        /// <param name="context">An optional binding context.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>A requested interface pointer.</returns>
        public object BindToHandler(Guid bhid, Guid iid, IBindCtx context = null, bool throwOnError = true)
        {
            this._item.BindToHandler(context, bhid, iid, out var obj).ThrowOnError(throwOnError);
            return obj;
        }

        /// <summary>
        /// Returns an object corresponding to a requested interface, as identified by a reference to GUID, for the handler that's identified by a given BHID.
        /// </summary>
        /// <typeparam name="T">A requested interface pointer.</typeparam>
        /// <param name="bhid">One of the BHID_ values that specifies the requested handler.</param>
        /// <param name="context">An optional binding context.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>A requested interface pointer.</returns>
        public T BindToHandler<T>(Guid bhid, IBindCtx context = null, bool throwOnError = true) =>
            (T)this.BindToHandler(bhid, typeof(T).GUID, context, throwOnError);

        /// <summary>
        /// Returns an IDataObject for the shell item, which can then be used as a source for the shell data transfer actions like Clipboard and Drag and Drop.
        /// </summary>
        /// <param name="context">An optional binding context.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>The requested data object.</returns>
        public IDataObject GetDataObject(IBindCtx context = null, bool throwOnError = true) =>
            this.BindToHandler<IDataObject>(BHID.BHID_DataObject, context, throwOnError);

        internal ComMemory GetPidl(bool throwOnError)
        {
            this._item.SHGetIDListFromObject(out var handle).ThrowOnError(throwOnError);
            // The returned ComMemory wraps the native IDLIST pointer. A zero handle, possible when
            // errors are not thrown, maps to null.
            return handle == IntPtr.Zero ? null : new ComMemory(handle, 0);
        }

        /// <summary>
        /// Returns the SIGDN_NORMALDISPLAY string from the IShellItem.
        /// </summary>
        /// <returns>The SIGDN_NORMALDISPLAY string.</returns>
        public override string ToString() => this.SIGDN_NORMALDISPLAY;

        [SuppressMessage("Design", "CA1031", Justification = "Be robust.")]
        private ShellItemIdList GetIdList(bool throwOnError)
        {
            this._item.SHGetIDListFromObject(out var handle).ThrowOnError(throwOnError);
            // int.MaxValue is passed as the size limit, so the length is taken from the list
            // itself rather than from a known buffer size.
            return handle == IntPtr.Zero ? null : ShellItemIdList.FromPointer(handle, int.MaxValue, false);
        }

        /// <summary>
        /// A null store means "not found" rather than an error. This lets callers pass the result
        /// of GetPropertyStore called with throwOnError false directly.
        /// </summary>
        internal static bool TryGetPropertyValue(
            IPropertyStore ps, PropertyKey key, bool throwOnError, out object value)
        {
            value = null;

            if (ps == null)
            {
                return false;
            }

            using (var variant = new PropVariant())
            {
                // The PropVariant is disposed when the block ends, so Value must be read into a
                // CLR object while still inside the block.
                var hr = ps.GetValue(ref key, variant);
                hr.ThrowOnError(throwOnError);
                if (hr.IsSuccess)
                {
                    value = variant.Value;
                    return true;
                }
            }

            return false;
        }

        internal static IReadOnlyList<Property> GetProperties(
            IPropertyStore ps, bool throwOnError, bool sort = true)
        {
            var properties = new List<Property>();
            if (ps != null)
            {
                ps.GetCount(out var count).ThrowOnError(throwOnError);
                // A key whose value cannot be read is still added to the list, with IsValueValid
                // left false. Only failures from GetAt itself skip an entry.
                for (var index = 0; index < count; index++)
                {
                    var hr = ps.GetAt(index, out var key);
                    hr.ThrowOnError(throwOnError);
                    if (hr.IsSuccess)
                    {
                        var property = new Property(key);
                        properties.Add(property);

                        using (var variant = new PropVariant())
                        {
                            hr = ps.GetValue(ref key, variant);
                            hr.ThrowOnError(throwOnError);
                            if (hr.IsSuccess)
                            {
                                property.Value = variant.Value;
                                property.IsValueValid = true;
                            }
                        }
                    }
                }
            }

            // Sorting relies on Property implementing a comparison. Callers in this file pass sort
            // false to keep the store's order.
            if (sort)
            {
                properties.Sort();
            }

            return properties;
        }

        internal static IReadOnlyList<NamedProperty> GetNamedProperties(
            INamedPropertyStore ps, bool throwOnError, bool sort = true)
        {
            var properties = new List<NamedProperty>();
            if (ps != null)
            {
                ps.GetNameCount(out var count).ThrowOnError(throwOnError);
                // This follows the same rule as GetProperties: names whose value read fails stay
                // in the list with IsValueValid false.
                for (var index = 0; index < count; index++)
                {
                    var hr = ps.GetNameAt(index, out var name);
                    hr.ThrowOnError(throwOnError);
                    if (hr.IsSuccess)
                    {
                        var property = new NamedProperty(name);
                        properties.Add(property);

                        using (var variant = new PropVariant())
                        {
                            hr = ps.GetNamedValue(name, variant);
                            hr.ThrowOnError(throwOnError);
                            if (hr.IsSuccess)
                            {
                                property.Value = variant.Value;
                                property.IsValueValid = true;
                            }
                        }
                    }
                }
            }

            if (sort)
            {
                properties.Sort();
            }

            return properties;
        }

        internal static IPropertyStore GetPropertyStore(IShellItem item, GETPROPERTYSTOREFLAGS flags, bool throwOnError)
        {
            object obj;
            // IShellItem2 can open a store with the given flags. A plain IShellItem falls back to
            // the property-store handler, and the flags are then ignored.
            if (item is IShellItem2 item2)
            {
                item2.GetPropertyStore(flags, typeof(IPropertyStore).GUID, out obj).ThrowOnError(throwOnError);
            }
            else
            {
                item.BindToHandler(null, BHID.BHID_PropertyStore, typeof(IPropertyStore).GUID, out obj).ThrowOnError(throwOnError);
            }

            return (IPropertyStore)obj;
        }

        internal static INamedPropertyStore GetNamedPropertyStore(IShellItem item, bool throwOnError)
        {
            // The named property store is taken from the item's shell folder object
            // (BHID_SFObject), not from a property handler.
            item.BindToHandler(null, BHID.BHID_SFObject, typeof(INamedPropertyStore).GUID, out var obj).ThrowOnError(throwOnError);
            return (INamedPropertyStore)obj;
        }

        /// <summary>
        /// Queries the command status and optionally the command text.
        /// </summary>
        /// <param name="commandGroup">One of the command groups.</param>
        /// <param name="commandId">The command ID.</param>
        /// <param name="textType">One of OLECMDTEXTF.</param>
        /// <param name="bindContext">An optional binding context.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>Null if the command does not exist, or a tuple encoding the OLECMDF, OLECMDTEXTF and command text if the command exists.</returns>
        public Tuple<OLECMDF, OLECMDTEXTF, string> QueryCommandStatus(
            Guid commandGroup, int commandId,
            OLECMDTEXTF textType = OLECMDTEXTF.OLECMDTEXTF_NONE, IBindCtx bindContext = null,
            bool throwOnError = true)
        {
            var target = this.BindToHandler<IOleCommandTarget>(BHID.BHID_SFObject, bindContext, throwOnError);
            if (target == null)
            {
                return null;
            }

            // QueryStatus takes an array of commands. Only one slot is used, and the count passed
            // is 1 to match.
            var cmd = new OLECMD[1];
            cmd[0].cmdID = commandId;
            var text = new OLECMDTEXT();
            text.cmdtextf = textType;

            var hr = target.QueryStatus(commandGroup, 1, cmd, ref text);
            hr.ThrowOnError(throwOnError);

            // When throwOnError is false, ThrowOnError does not stop a failed HRESULT, so the
            // error is checked again here and turned into a null result.
            if (hr.IsError)
            {
                return null;
            }

            string textValue = null;

            // The first QueryStatus passes a managed OLECMDTEXT with no room for text, so a
            // positive cwActual only reports how long the text is. The string itself needs a
            // second call.
            if (text.cwActual > 0)
            {
                // Need a second call to fetch the string value; see https://msdn.microsoft.com/en-us/library/windows/desktop/ms691113.aspx
                var ctarget = (IOleCommandTargetPtr)target;
                // The second call needs a caller-allocated buffer: the OLECMDTEXT header up to
                // rgwz, plus cwActual UTF-16 characters at 2 bytes each. For example, a header of
                // 12 bytes and cwActual of 10 give 12 + 20 = 32 bytes.
                var size = (int)(Marshal.OffsetOf(typeof(OLECMDTEXT), nameof(OLECMDTEXT.rgwz)) + (text.cwActual * 2));
                var ptr = Marshal.AllocCoTaskMem(size);
                try
                {
                    // The header fields are written by offset into unmanaged memory, because the
                    // managed OLECMDTEXT struct has no room for a variable-length rgwz array. This
                    // call goes through IOleCommandTargetPtr so the raw pointer is passed as is.
                    Marshal.WriteInt32(
                        ptr, Marshal.OffsetOf(typeof(OLECMDTEXT), nameof(OLECMDTEXT.cmdtextf)).ToInt32(),
                        (int)text.cmdtextf);
                    Marshal.WriteInt32(
                        ptr, Marshal.OffsetOf(typeof(OLECMDTEXT), nameof(OLECMDTEXT.cwActual)).ToInt32(),
                        text.cwActual);
                    // cwBuf receives the character count of rgwz, which matches the space
                    // allocated for it after the header.
                    Marshal.WriteInt32(
                        ptr, Marshal.OffsetOf(typeof(OLECMDTEXT), nameof(OLECMDTEXT.cwBuf)).ToInt32(),
                        text.cwActual);

                    hr = ctarget.QueryStatus(commandGroup, 1, cmd, ptr);
                    hr.ThrowOnError(throwOnError);
                    if (hr.IsError)
                    {
                        return null;
                    }

                    // The text is read as a null-terminated UTF-16 string starting at rgwz, so it
                    // depends on the callee having terminated it within the buffer.
                    textValue = Marshal.PtrToStringUni(
                        ptr + Marshal.OffsetOf(typeof(OLECMDTEXT), nameof(OLECMDTEXT.rgwz)).ToInt32());
                }
                finally
                {
                    // The buffer is always freed here, including the early return on a failed
                    // second QueryStatus.
                    Marshal.FreeCoTaskMem(ptr);
                }
            }

            return new Tuple<OLECMDF, OLECMDTEXTF, string>(cmd[0].cmdf, text.cmdtextf, textValue);
        }

        internal static object ExecCommand(
            IOleCommandTarget target, Guid commandGroup, int commandId, object input, OLECMDEXECOPT options,
            bool throwOnError = true)
        {
            if (target == null)
            {
                return null;
            }

            object arg;
            // A dictionary input is serialized through IpcDictionary before crossing COM. Any
            // other input is passed as is.
            if (input is IDictionary idictionary)
            {
                var dict = IpcDictionary.FromValue(idictionary);
                var serialized = dict.Serialize();
                arg = serialized;
            }
            else
            {
                arg = input;
            }

            var ret = new object();

            // ret starts as a non-null object, so the marshalled VARIANT is present for the callee
            // to fill.
            var hr = target.Exec(commandGroup, commandId, options, ref arg, ref ret);
            hr.ThrowOnError(throwOnError);
            return hr.IsError ? null : ExecRet(ret);
        }

        /// <summary>
        /// A returned dictionary may come back either as a COM dictionary object or as a serialized
        /// byte array. Both are converted to a managed dictionary, and anything else is returned
        /// unchanged.
        /// </summary>
        internal static object ExecRet(object ret)
        {
            if (ret is IpcDictionary.IShellBoostDictionary isb)
            {
                return new IpcDictionary(isb).ToManagedDictionary(); // Dictionary
            }

            if (ret is byte[] b)
            {
                // A byte array that does not decode as a dictionary falls through and is returned
                // as the raw bytes.
                var dict = IpcDictionary.FromValue(b);
                if (dict != null)
                {
                    return dict.ToManagedDictionary(); // Byte array encoding a dictionary
                }
            }

            return ret; // Otherwise return the raw object value
        }

        /// <summary>
        /// Executes the shell command on this item given the parameters.
        /// </summary>
        /// <param name="commandGroup">One of the command groups.</param>
        /// <param name="commandId">The command ID to execute.</param>
        /// <param name="input">The input value or null.</param>
        /// <param name="options">One of the option values.</param>
        /// <param name="bindContext">An optional binding context.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>Null if command not supported/an error occured, object otherwise.</returns>
        public object ExecCommand(
            Guid commandGroup, int commandId, object input = null,
            OLECMDEXECOPT options = OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT,
            IBindCtx bindContext = null, bool throwOnError = true)
        {
            // With no input, the pointer-based interface is used so that a null input pointer
            // (IntPtr.Zero) is passed, rather than an empty VARIANT.
            if (input == null)
            {
                var target = this.BindToHandler<IOleCommandTargetPtr>(
                    BHID.BHID_SFObject, bindContext, throwOnError);
                if (target == null)
                {
                    return null;
                }

                var ret = new object();

                var hr = target.Exec(commandGroup, commandId, options, IntPtr.Zero, ref ret);
                hr.ThrowOnError(throwOnError);

                return hr.IsError ? null : ExecRet(ret);
            }
            else
            {
                var target = this.BindToHandler<IOleCommandTarget>(
                    BHID.BHID_SFObject, bindContext, throwOnError);
                return ExecCommand(target, commandGroup, commandId, input, options, throwOnError);
            }
        }

        /// <summary>
        /// Returns a new Item instance for the idList object provided, or null if it doesn't have a value or its IDLIST is null.
        /// </summary>
        /// <param name="idList">An object representing a shell item with an IDList.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs and null should be returned.</param>
        /// <returns>An item instance.</returns>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Handled")]
        public static Item FromIDList(IWithIdList idList, bool throwOnError = true)
        {
            if (idList == null)
            {
                return null;
            }

            // An object whose IdList is null gives null rather than an exception, even when
            // throwOnError is true.
            if (idList.IdList == null)
            {
                return null;
            }

            // The pointer from ToPIDL is only valid inside this using block.
            // SHCreateItemFromIDList must finish before it is disposed.
            using (var pidl = idList.ToPIDL())
            {
                return FromIDList(pidl.Pointer, throwOnError);
            }
        }

        /// <summary>
        /// Returns a new Item instance for the idList object provided, or null if it doesn't have a value or its IDLIST is null.
        /// Creates a descriptor-only shell item, rather than the actual item associated with the provided ID list.
        /// This function creates a shell item object that contains only the creation time data. Accessing most properties or attributes (IShellItem, IShellItem2) of the shell item will fail, while accessing the descriptor data (IShellItemDescriptor) will succeed.
        /// </summary>
        /// <param name="idList">An object representing a shell item with an IDList.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs and null should be returned.</param>
        /// <returns>An item instance.</returns>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Handled")]
        public static Item FromIDListNoFolder(IWithIdList idList, bool throwOnError = true)
        {
            if (idList == null)
            {
                return null;
            }

            if (idList.IdList == null)
            {
                return null;
            }

            using (var pidl = idList.ToPIDL())
            {
                return FromIDListNoFolder(pidl.Pointer, throwOnError);
            }
        }

        /// <summary>
        /// Returns a new Item instance for the IDLIST pointer provided.
        /// Creates a descriptor-only shell item, rather than the actual item associated with the provided ID list.
        /// This function creates a shell item object that contains only the creation time data. Accessing most properties or attributes (IShellItem, IShellItem2) of the shell item will fail, while accessing the descriptor data (IShellItemDescriptor) will succeed.
        /// </summary>
        /// <param name="pidl">The IDLIST pointer.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>An item instance.</returns>
        public static Item FromIDListNoFolder(IntPtr pidl, bool throwOnError = true)
        {
            // A zero pointer always throws, whatever throwOnError says.
            if (pidl == IntPtr.Zero)
            {
                throw new ArgumentException(null, nameof(pidl));
            }

            ShellN.Extensions.SHCreateItemFromIDList(pidl, typeof(IShellItem).GUID, out var native)
                .ThrowOnError(throwOnError);
            // true here means noFolder, so the result is always a plain Item, even for folders.
            return FromNativeObject(native, true);
        }

        /// <summary>
        /// Returns a new Item instance for the IDLIST pointer provided.
        /// </summary>
        /// <param name="pidl">The IDLIST pointer.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>An item instance.</returns>
        public static Item FromIDList(IntPtr pidl, bool throwOnError = true)
        {
            if (pidl == IntPtr.Zero)
            {
                throw new ArgumentException(null, nameof(pidl));
            }

            ShellN.Extensions.SHCreateItemFromIDList(pidl, typeof(IShellItem).GUID, out var native).ThrowOnError(throwOnError);
            return FromNativeObject(native);
        }

        /// <summary>
        /// Returns a native IShellItem instance for the idList object provided, or null if it doesn't have a value or its IDLIST is null.
        /// </summary>
        /// <param name="idList">An object representing a shell item with an IDList.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs and null should be returned.</param>
        /// <returns>An item instance.</returns>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Handled")]
        public static object GetNativeItemFromIDList(IWithIdList idList, bool throwOnError = true)
        {
            if (idList == null)
            {
                return null;
            }

            if (idList.IdList == null)
            {
                return null;
            }

            using (var pidl = idList.ToPIDL())
            {
                return GetNativeItemFromIDList(pidl.Pointer, throwOnError);
            }
        }

        /// <summary>
        /// Returns a native IShellItem instance for the IDLIST pointer provided.
        /// </summary>
        /// <param name="pidl">The IDLIST pointer.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>An item instance.</returns>
        public static object GetNativeItemFromIDList(IntPtr pidl, bool throwOnError = true)
        {
            if (pidl == IntPtr.Zero)
            {
                throw new ArgumentException(null, nameof(pidl));
            }

            ShellN.Extensions.SHCreateItemFromIDList(pidl, typeof(IShellItem).GUID, out var native).ThrowOnError(throwOnError);
            return native;
        }

        /// <summary>
        /// Returns a new Item instance for the item specified by its known folder id.
        /// Creates a descriptor-only shell item, rather than the actual item associated with the provided ID list.
        /// This function creates a shell item object that contains only the creation time data. Accessing most properties or attributes (IShellItem, IShellItem2) of the shell item will fail, while accessing the descriptor data (IShellItemDescriptor) will succeed.
        /// </summary>
        /// <param name="knownFolderId">The known folder id.</param>
        /// <param name="name">An optional file name that will be appended as an ID list.</param>
        /// <param name="flags">Options to control the creation of the known folder.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>An item corresponding to specific known folder and optional file name.</returns>
        public static Item FromItemInKnownFolderNoFolder(
            Guid knownFolderId, string name = null, KNOWN_FOLDER_FLAG flags = KNOWN_FOLDER_FLAG.KF_FLAG_DEFAULT,
            bool throwOnError = true)
        {
            ShellN.Extensions.SHCreateItemInKnownFolder(knownFolderId, flags, name, typeof(IShellItem).GUID, out var native)
                .ThrowOnError(throwOnError);
            return FromNativeObject(native, true);
        }

        /// <summary>
        /// Returns a new Item instance for the item specified by its known folder id.
        /// </summary>
        /// <param name="knownFolderId">The known folder id.</param>
        /// <param name="name">An optional file name that will be appended as an ID list.</param>
        /// <param name="flags">Options to control the creation of the known folder.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>An item corresponding to specific known folder and optional file name.</returns>
        public static Item FromItemInKnownFolder(
            Guid knownFolderId, string name = null, KNOWN_FOLDER_FLAG flags = KNOWN_FOLDER_FLAG.KF_FLAG_DEFAULT,
            bool throwOnError = true)
        {
            ShellN.Extensions.SHCreateItemInKnownFolder(knownFolderId, flags, name, typeof(IShellItem).GUID, out var native)
                .ThrowOnError(throwOnError);
            return FromNativeObject(native);
        }

        /// <summary>
        /// Returns a new Item instance for the item specified by its parsing name.
        /// Creates a descriptor-only shell item, rather than the actual item associated with the provided ID list.
        /// This function creates a shell item object that contains only the creation time data. Accessing most properties or attributes (IShellItem, IShellItem2) of the shell item will fail, while accessing the descriptor data (IShellItemDescriptor) will succeed.
        /// </summary>
        /// <param name="name">The parsing name.</param>
        /// <param name="context">An optional binding context.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>An item corresponding to specific parsing name.</returns>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Handled")]
        public static Item FromParsingNameNoFolder(string name, IBindCtx context = null, bool throwOnError = true)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            ShellN.Extensions.SHCreateItemFromParsingName(name, context, typeof(IShellItem).GUID, out var native)
                .ThrowOnError(throwOnError);
            return FromNativeObject(native, true);
        }

        /// <summary>
        /// Returns a new Item instance for the item specified by its parsing name.
        /// </summary>
        /// <param name="name">The parsing name.</param>
        /// <param name="context">An optional binding context.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>An item corresponding to specific parsing name.</returns>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Handled")]
        public static Item FromParsingName(string name, IBindCtx context = null, bool throwOnError = true)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            ShellN.Extensions.SHCreateItemFromParsingName(name, context, typeof(IShellItem).GUID, out var native)
                .ThrowOnError(throwOnError);
            return FromNativeObject(native);
        }

        /// <summary>
        /// Creates an Item from the specified name with the specified configuration.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="mode">The storage mode.</param>
        /// <param name="length">The length to pre-allocate.</param>
        /// <param name="attributes">The file attributes.</param>
        /// <param name="lastWriteTime">The last write time of the item.</param>
        /// <param name="creationTime">The creation time of the item.</param>
        /// <param name="lastAccessTime">The last access time of the item.</param>
        /// <param name="bindContextConfig">For advanced users: the action that can be used to configure the raw underlying bind context.</param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>The item.</returns>
        public static Item Create(
            string name, STGM? mode = null, long? length = null, FileAttributes? attributes = null,
            DateTime? lastWriteTime = null, DateTime? creationTime = null, DateTime? lastAccessTime = null,
            Action<IBindCtx> bindContextConfig = null, bool throwOnError = true)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            var context = ShellUtilities.CreateBindCtx(
                name, mode, length, attributes, lastWriteTime, creationTime, lastAccessTime, throwOnError);
            // The callback runs after the context has been filled from the parameters, so it can
            // override those settings before parsing.
            bindContextConfig?.Invoke(context);
            return FromParsingName(name, context, throwOnError);
        }

        /// <summary>
        /// Gets a storage item for this shell item.
        /// </summary>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>An object determined on context.</returns>
        public object GetStorageItem(bool throwOnError = true)
        {
            var options = new STORAGEITEM_FROM_SHELLITEM_CREATE_OPTIONS();
            // IID_IUnknown is requested because the result type depends on the item. Callers must
            // query for the interface they need.
            this._item.CreateStorageItemFromShellItem(ref options, ShellUtilities.IID_IUnknown, out var native)
                .ThrowOnError(throwOnError);
            return native;
        }

        /// <summary>
        /// Returns a new Item instance from a CLSID and a class context.
        /// </summary>
        /// <param name="clsid">The class identifier.</param>
        /// <param name="noFolder">Indicates if this is known to be an item and should not attempt use the IShellFolder interface if both are supported.</param>
        /// <param name="context">The context in which the code that manages the newly created object will run.  </param>
        /// <param name="throwOnError">Indicates if an exception should be thrown when an error occurs.</param>
        /// <returns>An item instance.</returns>
        public static Item FromClsid(
            Guid clsid, bool noFolder = false, CLSCTX context = CLSCTX.CLSCTX_ALL,
            bool throwOnError = true)
        {
            var native = ShellUtilities.CreateInstance(clsid, typeof(IShellItem).GUID, context, throwOnError);
            return native != null ? FromNativeObject(native, noFolder) : null;
        }

        /// <summary>
        /// Returns a new Item instance from an object that supports IShellItem or IDataObject.
        /// </summary>
        /// <param name="obj">The native object.</param>
        /// <param name="noFolder">Indicates if this is known to be an item and should not attempt use the IShellFolder interface if both are supported.</param>
        /// <returns>An item instance.</returns>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Won't throw if null.")]
        public static Item FromNativeObject(object obj, bool noFolder = false)
        {
            // First handle already constructed item
            if (obj is Item item)
            {
                return item;
            }

            // IDataObject?
            if (obj is IDataObject)
            {
                // noFolder is not forwarded on this path, so folders coming from a data object
                // always become Folder instances.
                return FromDataObject(obj, DATAOBJ_GET_ITEM_FLAGS.DOGIF_DEFAULT, false);
            }

            // IShellFolder?
            if (obj is IShellFolder isf)
            {
                return FromShellFolder(isf, noFolder);
            }

            // IShellItem?
            return FromItem(obj as IShellItem, noFolder);
        }

        /// <summary>
        /// Returns a new Item instance given an IDataObject.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <param name="options">One or more option flags.</param>
        /// <param name="noFolder">Indicates if this is known to be an item and should not attempt use the IShellFolder interface if both are supported.</param>
        /// <returns>An item instance.</returns>
        public static Item FromDataObject(
            object dataObject, DATAOBJ_GET_ITEM_FLAGS options = DATAOBJ_GET_ITEM_FLAGS.DOGIF_DEFAULT, bool noFolder = false)
        {
            if (!(dataObject is IDataObject obj))
            {
                return null;
            }

            // The HRESULT is ignored. On failure, item is expected to be null, and FromItem then
            // returns null.
            ShellN.Extensions.SHGetItemFromDataObject(obj, options, typeof(IShellItem).GUID, out var item);
            return FromItem(item as IShellItem, noFolder);
        }

        /// <summary>
        /// Returns a new Item instance from an IShellFolder object.
        /// </summary>
        /// <param name="shellFolder">The shell folder.</param>
        /// <param name="noFolder">Indicates if this is known to be an item and should not attempt use the IShellFolder interface if both are supported.</param>
        /// <returns>An item instance.</returns>
        public static Item FromShellFolder(object shellFolder, bool noFolder = false)
        {
            if (!(shellFolder is IShellFolder isf))
            {
                return null;
            }

            var item = new ShellUtilities.ShellItem();
            // The cast goes through object because ShellItem is a COM class. Whether it supports
            // IInitializeWithFolder is discovered at run time.
            if (!((object)item is IInitializeWithFolder init))
            {
                return null;
            }

            init.Initialize(isf);
            return FromNativeObject(item, noFolder);
        }

        [SuppressMessage("Design", "CA1031", Justification = "Be robust.")]
        internal static Item FromItem(IShellItem item, bool noFolder)
        {
            if (item == null)
            {
                return null;
            }

            if (noFolder)
            {
                return new Item(item);
            }

            // Only the SFGAO_FOLDER bit is requested, which is enough to choose between an Item
            // and a Folder.
            item.GetAttributes(SFGAO.SFGAO_FOLDER, out var sfgao);
            var isFolder = sfgao.HasFlag(SFGAO.SFGAO_FOLDER);
            if (!isFolder)
            {
                return new Item(item);
            }

            // If the item claims to be a folder but Folder construction fails, the result is null
            // rather than falling back to a plain Item.
            try
            {
                return new Folder(item);
            }
            catch
            {
                return null;
            }
        }

        internal static Item FromParentAndItem(
            IShellFolder folder, IWithIdList idList, bool noFolder, bool throwOnError)
        {
            if (idList == null || idList.IdList == null)
            {
                // A null or empty ID list is passed on as a zero child pointer, leaving
                // SHCreateItemWithParent to decide what that means.
                return FromParentAndItem(folder, IntPtr.Zero, noFolder, throwOnError);
            }

            using (var idl = idList.ToPIDL())
            {
                return FromParentAndItem(folder, idl.Pointer, noFolder, throwOnError);
            }
        }

        internal static Item FromParentAndItem(
            IShellFolder folder, IntPtr child, bool noFolder, bool throwOnError)
        {
            // A zero parent IDLIST is passed, so the item is built from the IShellFolder and the
            // child IDLIST alone.
            ShellN.Extensions.SHCreateItemWithParent(IntPtr.Zero, folder, child, typeof(IShellItem).GUID, out var item)
                .ThrowOnError(throwOnError);
            // When throwOnError is false and creation fails, item is null, the cast succeeds, and
            // FromItem returns null.
            return FromItem((IShellItem)item, noFolder);
        }
    }
}
