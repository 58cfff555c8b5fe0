/*
 * Declares the COM interface for querying and steering a Shell folder view. It covers view mode,
 * the folder behind the view, items by index, focus and selection, item positions and spacing.
 * Items are addressed either by zero-based index or by native item ID list pointers. Calls that
 * return interfaces take a riid marshaled by pointer and hand back a plain object to cast. Slot
 * order follows declaration order, which IFolderView2 relies on when it redeclares these methods.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport]
    [Guid("cde725b0-ccc9-4519-917e-325d72fab4ce")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IFolderView
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetCurrentViewMode(out FOLDERVIEWMODE pViewMode);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetCurrentViewMode(FOLDERVIEWMODE ViewMode);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetFolder(
            [MarshalAs(UnmanagedType.LPStruct)]
            Guid riid,
            [MarshalAs(UnmanagedType.IUnknown)]
            out object ppv);

        /// <summary>
        /// ppidl receives a native item ID list pointer for the item at iItemIndex. Because it is
        /// an IntPtr, the runtime never frees it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Item(int iItemIndex, out IntPtr ppidl);

        /// <summary>
        /// uFlags, an SVGIO value, selects which set of items is counted. Items takes the same flag
        /// to return that set as an interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT ItemCount(SVGIO uFlags, out int pcItems);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Items(
            SVGIO uFlags,
            [MarshalAs(UnmanagedType.LPStruct)] Guid riid,
            [MarshalAs(UnmanagedType.IUnknown)]
            out object ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetSelectionMarkedItem(out int piItem);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetFocusedItem(out int piItem);

        /// <summary>
        /// ppt is ref, so the caller supplies the POINT that receives the position.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetItemPosition(IntPtr pidl, ref POINT ppt);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetSpacing(ref POINT ppt);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetDefaultSpacing(ref POINT ppt);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetAutoArrange();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SelectItem(
            int iItem,
            SVSIF dwFlags);

        /// <summary>
        /// SizeParamIndex 0 makes cidl the length of both apidl and apt, so each must hold cidl
        /// entries. For example, three items means cidl 3, three pointers and three points.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SelectAndPositionItems(
            int cidl,
            [MarshalAs(
                UnmanagedType.LPArray,
                SizeParamIndex = 0)]
            IntPtr[] apidl,
            [MarshalAs(
                UnmanagedType.LPArray,
                SizeParamIndex = 0)]
            POINT[] apt,
            SVSIF dwFlags);
    }
}
