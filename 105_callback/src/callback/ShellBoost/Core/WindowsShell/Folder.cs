/*
 * Wraps a shell item that can act as a folder: the constructor binds the item's IShellFolder, and
 * the class then parses display names, compares ID lists and enumerates children through it. The
 * ParseDisplayName and CompareRelativeIdLists overloads each funnel into one pointer-based method,
 * converting between ShellItemIdList and native ID list pointers around the call. Static helpers
 * parse or compare from the desktop, a shared root Folder created on first use. Class ID, folder
 * settings and a CoreShellFolder view are derived lazily from the same IShellFolder, and
 * EnumerateChildren walks the item's IEnumShellItems lazily, numbering each child it yields.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using callback.ShellBoost.Core.Utilities;
using ShellN;
using NodePtr = System.IntPtr;



#endregion

namespace callback.ShellBoost.Core.WindowsShell
{
    public sealed class Folder : Item
    {
        #region Static Members

        /// <summary>
        /// Lazy builds the desktop folder once, on first access, and every caller shares that
        /// instance.
        /// </summary>
        private static readonly Lazy<Folder> _desktop = new Lazy<Folder>(() =>
            KnownFolder.Desktop.ToFolder(KNOWN_FOLDER_FLAG.KF_FLAG_DEFAULT, true));

        public static Folder Desktop => _desktop.Value;

        #endregion

        #region Fields
        private readonly IShellFolder _folder;
        private readonly object _netFolder;
        private readonly Lazy<FolderSettings> _settings;
        private readonly Lazy<CoreShellFolder> _coreFolder;
        #endregion

        #region Constructors

        internal Folder(IShellItem item)
            : base(item)
        {
            // BHID_SFObject asks the item for its IShellFolder; the raw object is also kept in
            // _netFolder, so NativeFolderObject still returns it when the cast to IShellFolder
            // fails.
            var com = default(object);
            _item.BindToHandler(null, BHID.BHID_SFObject, typeof(IShellFolder).GUID, out com);
            _folder = com as IShellFolder;
            _netFolder = com;

            // Both values are computed on first use only; CoreShellFolder is null when no
            // IShellFolder was bound, and ParseDisplayName and CompareRelativeIdLists then throw
            // NotSupportedException.
            _coreFolder = new Lazy<CoreShellFolder>(() => _folder != null ? new CoreShellFolder(_folder) : null);
            _settings = new Lazy<FolderSettings>(GetSettings);
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public object NativeFolderObject => _folder ?? _netFolder;

        public Guid? ClassId
        {
            get
            {
                // Null unless the bound folder implements IPersist, in which case Settings is null
                // as well.
                if (_folder is IPersist persist)
                {
                    persist.GetClassID(out var result);
                    return result;
                }

                return default;
            }
        }

        [ShellBrowsable("ObjectEditor")]
        public FolderSettings Settings => _settings.Value;

        #endregion

        #region Methods

        /// <summary>
        /// Runs once through _settings, so a folder without a class ID keeps null settings for its
        /// lifetime.
        /// </summary>
        private FolderSettings GetSettings()
        {
            var classId = ClassId;
            if (classId == null)
                return null;

            return new FolderSettings(classId.Value);
        }

        /// <summary>
        /// Each enumeration of Children starts a fresh walk with no filter flags.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<Item> Children => EnumerateChildren();

        [ShellBrowsable("ObjectEditor")]
        public CoreShellFolder CoreShellFolder => _coreFolder.Value;

        #region Parse Names

        /// <summary>
        /// Like the other ID list wrappers, it returns any nonzero result, including nonzero
        /// success codes, with relativeIdList left null, and otherwise converts the native pointer
        /// through ShellItemIdList.FromPointer.
        /// </summary>
        public int ParseDisplayName(string displayName, out ShellItemIdList relativeIdList, IBindCtx bindContext = null, bool throwOnError = true)
        {
            relativeIdList = null;
            var hr = ParseDisplayName(displayName, out NodePtr relativePidl, bindContext, throwOnError);
            if (hr != 0) return hr;
            relativeIdList = ShellItemIdList.FromPointer(relativePidl, int.MaxValue);
            return 0;
        }

        public int ParseDisplayName(string displayName, out NodePtr relativePidl, IBindCtx bindContext = null, bool throwOnError = true)
        {
            var attributes = SFGAO.SFGAO_NONE;
            // Requests no attributes and discards the count of characters parsed.
            return this.ParseDisplayName(IntPtr.Zero, bindContext, displayName, out _, out relativePidl, ref attributes, throwOnError);
        }

        public int ParseDisplayName(IntPtr hwnd, IBindCtx bindContext, string displayName, out ShellItemIdList relativeIdList, bool throwOnError = true)
        {
            relativeIdList = null;
            var hr = ParseDisplayName(hwnd, bindContext, displayName, out NodePtr relativePidl, throwOnError);
            if (hr != 0) return hr;
            relativeIdList = ShellItemIdList.FromPointer(relativePidl, int.MaxValue);
            return 0;
        }

        public int ParseDisplayName(IntPtr hwnd, IBindCtx bindContext, string displayName, out NodePtr relativePidl, bool throwOnError = true)
        {
            var attributes = SFGAO.SFGAO_NONE;
            return this.ParseDisplayName(hwnd, bindContext, displayName, out _, out relativePidl, ref attributes, throwOnError);
        }

        public int ParseDisplayName(IntPtr hwnd, IBindCtx bindContext, string displayName, out int eaten, out ShellItemIdList relativeIdList, ref SFGAO attributes, bool throwOnError = true)
        {
            relativeIdList = null;
            var hr = ParseDisplayName(hwnd, bindContext, displayName, out eaten, out NodePtr relativePidl, ref attributes, throwOnError);
            if (hr != 0) return hr;
            relativeIdList = ShellItemIdList.FromPointer(relativePidl, int.MaxValue);
            return 0;
        }

        public int ParseDisplayName(IntPtr hwnd, IBindCtx bindContext, string displayName, out int eaten, out NodePtr relativePidl, ref SFGAO attributes, bool throwOnError = true)
        {
            if (displayName == null)
                throw new ArgumentNullException(nameof(displayName));

            if (_folder == null)
                throw new NotSupportedException();

            // The attribute mask travels in and out through a 4-byte CoTaskMem buffer: the
            // requested SFGAO bits go in, and only on success is the folder's answer read back
            // into attributes, so on failure attributes keeps the requested value.
            var pointer = Marshal.AllocCoTaskMem(4);
            Marshal.WriteInt32(pointer, (int)attributes);
            try
            {
                var result = _folder.ParseDisplayName(hwnd, bindContext, displayName, out eaten, out relativePidl, pointer);
                if (result.IsSuccess)
                {
                    attributes = (SFGAO)Marshal.ReadInt32(pointer);
                }

                // The result passes through ThrowOnError with the caller's flag, and the buffer is
                // freed in the finally block either way.
                return result.ThrowOnError(throwOnError);
            }
            finally
            {
                if (pointer != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(pointer);
                }
            }
        }

        public static int DesktopParseDisplayName(IBindCtx bindContext, string displayName, out ShellItemIdList relativeIdList, ref SFGAO attributes, bool throwOnError = true)
        {
            relativeIdList = null;
            var hr = DesktopParseDisplayName(bindContext, displayName, out NodePtr relativePidl, ref attributes, throwOnError);
            if (hr != 0) return hr;
            relativeIdList = ShellItemIdList.FromPointer(relativePidl, int.MaxValue);
            return 0;
        }

        /// <summary>
        /// Parses from the desktop without needing a Folder instance; attributes serves as both the
        /// requested mask and the output.
        /// </summary>
        public static int DesktopParseDisplayName(IBindCtx bindContext, string displayName, out NodePtr relativePidl, ref SFGAO attributes, bool throwOnError = true)
        {
            var hr = ShellUtilities.SHParseDisplayName(displayName, bindContext, out relativePidl, attributes, out attributes);
            return hr.ThrowOnError(throwOnError);
        }

        public static int DesktopParseDisplayName(string displayName, out NodePtr relativePidl, IBindCtx bindContext = null, bool throwOnError = true)
        {
            // Same as the overload above but requests no attributes and drops the ones returned.
            var attributes = SFGAO.SFGAO_NONE;
            var hr = ShellUtilities.SHParseDisplayName(displayName, bindContext, out relativePidl, attributes, out attributes);
            return hr.ThrowOnError(throwOnError);
        }

        public static int DesktopParseDisplayName(string displayName, out ShellItemIdList relativeIdList, IBindCtx bindContext = null, bool throwOnError = true)
        {
            relativeIdList = null;
            var hr = DesktopParseDisplayName(displayName, out NodePtr relativePidl, bindContext, throwOnError);
            if (hr != 0) return hr;
            relativeIdList = ShellItemIdList.FromPointer(relativePidl, int.MaxValue);
            return 0;
        }
        #endregion

        #region Compare Items

        /// <summary>
        /// The desktop is the root, so ID lists relative to it are absolute, and its CompareIDs can
        /// order them.
        /// </summary>
        public static int CompareAbsoluteIdLists(ShellItemIdList idList1, ShellItemIdList idList2, SHCIDS comparison = SHCIDS.SHCIDS_NONE, bool throwOnError = true) => Desktop.CompareRelativeIdLists(idList1, idList2, comparison, throwOnError);

        public static int CompareAbsoluteIdLists(IntPtr idList1, IntPtr idList2, SHCIDS comparison = SHCIDS.SHCIDS_NONE, bool throwOnError = true) => Desktop.CompareRelativeIdLists(idList1, idList2, comparison, throwOnError);

        /// <summary>
        /// Each list is first copied into a new ShellItemIdList built from its ShellItemId items,
        /// then compared as a relative ID list.
        /// </summary>
        public int CompareRelativeIds(ShellItemIdList relativeIdList1, ShellItemIdList relativeIdList2, SHCIDS comparison = SHCIDS.SHCIDS_NONE, bool throwOnError = true) => CompareRelativeIdLists(new ShellItemIdList((IEnumerable<ShellItemId>)relativeIdList1), new ShellItemIdList((IEnumerable<ShellItemId>)relativeIdList2), comparison, throwOnError);

        public int CompareRelativeIdLists(ShellItemIdList relativeIdList1, ShellItemIdList relativeIdList2, SHCIDS comparison = SHCIDS.SHCIDS_NONE, bool throwOnError = true)
        {
            // A null list becomes IntPtr.Zero; the nested finally blocks free each copied pointer
            // even if the second copy or the comparison throws.
            var relativePidl1 = relativeIdList1?.CopyToPointer() ?? default;
            try
            {
                var relativePidl2 = relativeIdList2?.CopyToPointer() ?? default;
                try
                {
                    return this.CompareRelativeIdLists(relativePidl1, relativePidl2, comparison, throwOnError);
                }
                finally
                {
                    if (relativePidl2 != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(relativePidl2);
                    }
                }
            }
            finally
            {
                if (relativePidl1 != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(relativePidl1);
                }
            }
        }

        public int CompareRelativeIdLists(IntPtr relativePidl1, IntPtr relativePidl2, SHCIDS comparison = SHCIDS.SHCIDS_NONE, bool throwOnError = true)
        {
            if (_folder == null)
                throw new NotSupportedException();

            var result = _folder.CompareIDs((int)comparison, relativePidl1, relativePidl2).ThrowOnError(throwOnError);
            // CompareIDs reports the order in the low 16 bits of its result: 0x0000FFFF becomes -1
            // (first sorts before second), 0 means equal, and 0x00000001 becomes 1.
            return unchecked((short)result);
        }
        #endregion

        public IEnumerable<Item> EnumerateChildren(SHCONTF? flags = default)
        {
            // As an iterator, nothing below runs until the caller starts enumerating.
            IBindCtx context = null;

            // Filter: https://microsoft.public.win32.programmer.shell.narkive.com/7jc7VTl7/filtering-on-namespaceextensions-using-ishellitem-enumitems
            if (flags != null)
            {
                // Filter flags reach the enumerator through a bind context under the "SHCONTF"
                // key; with no flags, no bind context is passed.
                context = ShellUtilities.CreateBindCtx();
                ShellUtilities.AddToBindCtx(context, "SHCONTF", flags.Value);
            }

            _item.BindToHandler(context, BHID.BHID_EnumItems, typeof(IEnumShellItems).GUID, out var result);
            // A missing IEnumShellItems yields no children rather than an error.
            if (result == null)
                yield break;

            var index = 0;
            var enumItems = (IEnumShellItems)result;
            while (true)
            {
                IShellItem item;

                try
                {
                    // Items are fetched one at a time; any result other than S_OK, including
                    // S_FALSE at the end of the list, stops the loop.
                    var hr = enumItems.Next(1, out item, out _);
                    if (hr != HRESULT.S_OK)
                    {
                        break;
                    }
                }
                catch
                {
                    // An exception from Next ends the enumeration.
                    break;
                }

                var child = FromItem(item, false);
                // Items FromItem cannot wrap are skipped without using an index, so Index counts
                // only yielded children: with three items and the second skipped, the others get 0
                // and 1.
                if (child == null)
                    continue;

                child.Index = index++;

                yield return child;
            }
        }
        #endregion
    }
}
