/*
 * Declares P/Invoke entry points into shell32, shlwapi and Windows.Storage, and adds extension
 * helpers for shell items, icons and property stores. The icon helpers share one path:
 * GetItemIconHandle gets an item's parent folder and child PIDL through IParentAndItem, maps them
 * to a system image list index, and pulls an HICON from the image list for the requested size.
 * GetItemIconAsImageSource then turns that handle into a WPF bitmap and destroys it, while
 * GetItemIconAsIcon wraps it in a System.Drawing Icon and leaves it alive. The property-store
 * helpers read one value into a PropVariant and return a default, or false, when the store is null
 * or the read reports IsFalse.
 */
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsPropertySystem;
using callback.ShellBoost.Core.WindowsShell;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ShellN
{
    internal static class Extensions
    {
        /// <summary>
        /// Service identifier for the top-level shell browser, as passed to an IServiceProvider
        /// QueryService call.
        /// </summary>
        public static readonly Guid SID_STopLevelBrowser = new Guid("4c96be40-915c-11cf-99d3-00aa004ae837");

        #region P/Invokes

        [DllImport("Windows.Storage.dll")]
        public static extern HRESULT CreateStorageItemFromShellItem(this IShellItem item, ref STORAGEITEM_FROM_SHELLITEM_CREATE_OPTIONS options, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IInspectable)] out object ppv);

        [DllImport("shell32")]
        public static extern HRESULT SHCreateItemInKnownFolder(
            Guid kfid,
            KNOWN_FOLDER_FLAG dwKFFlags,
            [MarshalAs(UnmanagedType.LPWStr)] string pszItem,
            [MarshalAs(UnmanagedType.LPStruct)] Guid riid,
            [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [DllImport("shell32")]
        public static extern HRESULT SHCreateItemFromParsingName([MarshalAs(UnmanagedType.LPWStr)] string pszPath, IBindCtx pbc, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [DllImport("shell32")]
        public static extern HRESULT SHCreateItemFromIDList(IntPtr pidl, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [DllImport("shell32")]
        public static extern HRESULT SHGetItemFromDataObject(IDataObject pdtobj, DATAOBJ_GET_ITEM_FLAGS dwFlags, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        /// <summary>
        /// Declared with this, so it can be called as an extension on any COM object; the PIDL it
        /// returns is shell-allocated and must be freed with CoTaskMemFree.
        /// </summary>
        [DllImport("shell32")]
        public static extern HRESULT SHGetIDListFromObject([MarshalAs(UnmanagedType.IUnknown)] this object punk, out IntPtr ppidl);

        [DllImport("shell32")]
        public static extern HRESULT SHGetImageList(SHIL iImageList, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        [DllImport("shell32")]
        public static extern int SHMapPIDLToSystemImageListIndex(IShellFolder pshf, IntPtr pidl, out int piIndexSel);

        [DllImport("shell32")]
        public static extern HRESULT SHOpenFolderAndSelectItems(IntPtr pidlFolder, int cidl, IntPtr[] apidl, OFASI dwFlags);

        [DllImport("shell32")]
        public static extern HRESULT SHCreateItemWithParent(IntPtr pidlParent, IShellFolder psfParent, IntPtr pidl, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);

        /// <summary>
        /// Also an extension, so one PIDL pointer can be compared directly against another.
        /// </summary>
        [DllImport("shell32")]
        public static extern bool ILIsEqual(this IntPtr pidl1, IntPtr pidl2);

        /// <summary>
        /// Managed layout of the Win32 SHFILEINFO structure: the display name holds 260 characters
        /// (MAX_PATH) and the type name 80.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        /// <summary>
        /// Binds SHGetFileInfo under a different managed name so that its return value is marshaled
        /// as an IImageList interface rather than as a raw handle.
        /// </summary>
        [DllImport("shell32", EntryPoint = "SHGetFileInfo", CharSet = CharSet.Unicode)]
        static extern IImageList SHGetFileInfoAsImageList(string pszPath, int dwFileAttributes, ref SHFILEINFO psfi, int cbFileInfo, int uFlags);

        /// <summary>
        /// ppidlLast is a plain IntPtr, so IntPtr.Zero can be passed when the last item ID is not
        /// wanted.
        /// </summary>
        [DllImport("shell32")]
        public static extern HRESULT SHBindToParent(IntPtr pidl, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppv, IntPtr ppidlLast);

        /// <summary>
        /// The pidl argument is needed when the STRRET stores an offset into that item ID rather
        /// than its own string.
        /// </summary>
        [DllImport("shlwapi")]
        public static extern HRESULT StrRetToBSTR(IntPtr pstr, IntPtr pidl, [MarshalAs(UnmanagedType.BStr)] out string pbstr);

        #endregion

        /// <summary>
        /// Returns null when either the wrapper or its IdList is null. Otherwise the list is copied
        /// to unmanaged memory, and the returned ComMemory frees it with FreeCoTaskMem when
        /// disposed, so the caller must dispose it.
        /// </summary>
        public static ComMemory ToPIDL(this IWithIdList idList)
        {
            if (idList == null || idList.IdList == null)
                return null;

            var ptr = idList.IdList.CopyToPointer(out var size);
            return new ComMemory(ptr, size);
        }

        public static IImageList GetImageList(SHIL shil)
        {
            // Success depends only on the as cast below: a null or non-IImageList result makes
            // this method return null, and GetItemIconHandle treats null as failure.
            SHGetImageList(shil, typeof(IImageList).GUID, out var obj);
            return obj as IImageList;
        }

        public static ImageSource GetItemIconAsImageSource(this IShellItem item, SHIL shil)
        {
            var hIcon = GetItemIconHandle(item, shil);
            if (hIcon == IntPtr.Zero)
                return null;

            // Sets the square pixel size that matches the image list. SHIL_JUMBO gives 256,
            // SHIL_EXTRALARGE 48 and SHIL_LARGE 32; any other value falls back to 16, so
            // SHIL_EXTRALARGE produces a 48x48 crop rectangle.
            int size;
            switch (shil)
            {
                case SHIL.SHIL_JUMBO:
                    size = 256;
                    break;
                case SHIL.SHIL_EXTRALARGE:
                    size = 48;
                    break;
                case SHIL.SHIL_LARGE:
                    size = 32;
                    break;
                default:
                    size = 16;
                    break;
            }
            // The bitmap source copies the pixels, so the HICON this method owns is destroyed here.
            var source = Imaging.CreateBitmapSourceFromHIcon(hIcon, new System.Windows.Int32Rect(0, 0, size, size), BitmapSizeOptions.FromEmptyOptions());
            ShellUtilities.DestroyIcon(hIcon);
            return source;
        }

        /// <summary>
        /// The handle stays alive after this call, because Icon.FromHandle does not take ownership
        /// of it. The caller must destroy it after it is done with the Icon.
        /// </summary>
        public static Icon GetItemIconAsIcon(this IShellItem item, SHIL shil)
        {
            var hIcon = GetItemIconHandle(item, shil);
            if (hIcon == IntPtr.Zero)
                return null;

            return Icon.FromHandle(hIcon);
        }

        /// <summary>
        /// Returns IntPtr.Zero when the item does not implement IParentAndItem, when
        /// GetParentAndItem fails or throws, or when the image list cannot be obtained. A non-zero
        /// handle belongs to the caller.
        /// </summary>
        public static IntPtr GetItemIconHandle(IShellItem item, SHIL shil)
        {
            if (!(item is IParentAndItem pi))
                return IntPtr.Zero;

            IShellFolder folder;
            IntPtr pidl;
            try
            {
                // IntPtr.Zero for the first argument means the parent's absolute PIDL is not
                // requested; only the folder and the child PIDL are returned.
                if (pi.GetParentAndItem(IntPtr.Zero, out folder, out pidl).IsError)
                    return IntPtr.Zero;
            }
            catch
            {
                return IntPtr.Zero;
            }
            // Only the normal icon index is used; the selected-state index in iIndexSel is
            // ignored.
            int iImage = SHMapPIDLToSystemImageListIndex(folder, pidl, out var iIndexSel);
            // Nothing below needs the child PIDL, only the index, so it is released here.
            Marshal.FreeCoTaskMem(pidl);

            var il = GetImageList(shil);
            if (il == null)
                return IntPtr.Zero;

            il.GetIcon(iImage, ILD.ILD_NORMAL, out var hIcon);
            return hIcon;
        }

        /// <summary>
        /// Wraps the store in a dictionary view.
        /// </summary>
        public static IDictionary<PropertyKey, object> GetProperties(this IPropertyStore ps)
            => new PropertyStoreDictionary(ps);

        public static IDictionary<string, object> GetProperties(this INamedPropertyStore ps)
            => new NamedPropertyStoreDictionary(ps);

        /// <summary>
        /// Returns defaultValue when the store is null or the read reports IsFalse. defaultValue is
        /// also passed to the conversion, so GetValue(ps, key, 0) on a missing key returns 0.
        /// </summary>
        public static T GetValue<T>(this IPropertyStore ps, PropertyKey pk, T defaultValue = default(T))
        {
            if (ps == null)
                return defaultValue;

            using (var pv = new PropVariant())
            {
                if (ps.GetValue(ref pk, pv).IsFalse)
                    return defaultValue;
                return Conversions.ChangeType(pv.Value, defaultValue);
            }
        }

        /// <summary>
        /// Returns false with default(T) when the store is null or the value is missing; otherwise
        /// it returns whether Conversions.TryChangeType could convert the raw value.
        /// </summary>
        public static bool TryGetValue<T>(this IPropertyStore ps, PropertyKey pk, out T value)
        {
            if (ps == null)
            {
                value = default(T);
                return false;
            }

            using (var pv = new PropVariant())
            {
                if (ps.GetValue(ref pk, pv).IsFalse)
                {
                    value = default(T);
                    return false;
                }
                return Conversions.TryChangeType(pv.Value, out value);
            }
        }

        public static object GetValue(this IPropertyStore ps, PropertyKey pk, object defaultValue = null)
        {
            if (ps == null)
                return defaultValue;

            using (var pv = new PropVariant())
            {
                if (ps.GetValue(ref pk, pv).IsFalse)
                    return defaultValue;
                return Conversions.ChangeType(pv.Value, defaultValue);
            }
        }

        /// <summary>
        /// Unlike the overloads above, this returns the raw PropVariant value with no conversion,
        /// and reads it before the PropVariant is disposed.
        /// </summary>
        public static bool TryGetValue(this IPropertyStore ps, PropertyKey pk, out object value)
        {
            if (ps == null)
            {
                value = null;
                return false;
            }

            using (var pv = new PropVariant())
            {
                if (ps.GetValue(ref pk, pv).IsFalse)
                {
                    value = null;
                    return false;
                }
                value = pv.Value;
                return true;
            }
        }
    }
}
