/*
 * Extends IFolderView with grouping, sorting, per-item view properties, tile properties, folder
 * flags, selection access, icon size, redraw and rename. .NET does not lay out inherited members
 * in a derived COM interface's vtable. So every IFolderView method is redeclared with new first,
 * in exactly the base order, and the added methods follow. Moving or dropping one shifts every
 * later slot, and calls then land on the wrong native method. All methods return the raw HRESULT
 * through PreserveSig.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsPropertySystem;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport]
    [Guid("1af3a467-214f-4298-908e-06b03e0b39f9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IFolderView2 : IFolderView
    {
        /// <summary>
        /// This is the first of the redeclared IFolderView slots. These declarations must change in
        /// step with IFolderView, or the slots of the added methods below move.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GetCurrentViewMode(out FOLDERVIEWMODE pViewMode);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT SetCurrentViewMode(FOLDERVIEWMODE ViewMode);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GetFolder(
            [MarshalAs(UnmanagedType.LPStruct)]
            Guid riid,
            [MarshalAs(UnmanagedType.IUnknown)]
            out object ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT Item(int iItemIndex, out IntPtr ppidl);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT ItemCount(SVGIO uFlags, out int pcItems);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT Items(
            SVGIO uFlags,
            [MarshalAs(UnmanagedType.LPStruct)] Guid riid,
            [MarshalAs(UnmanagedType.IUnknown)]
            out object ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GetSelectionMarkedItem(out int piItem);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GetFocusedItem(out int piItem);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GetItemPosition(IntPtr pidl, ref POINT ppt);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GetSpacing(ref POINT ppt);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GetDefaultSpacing(ref POINT ppt);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GetAutoArrange();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT SelectItem(
            int iItem,
            SVSIF dwFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT SelectAndPositionItems(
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

        /// <summary>
        /// This is the first method added by IFolderView2. key is passed by ref, so native code
        /// receives a pointer to the PropertyKey.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetGroupBy(
            ref PropertyKey key,
            bool fAscending);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetGroupBy(
            out PropertyKey pkey,
            out bool pfAscending);

        /// <summary>
        /// propvar is a class, so it is passed as a single native PROPVARIANT pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetViewProperty(
            IntPtr pidl,
            ref PropertyKey propkey,
            [In] PropVariant propvar);

        /// <summary>
        /// ppropvar is a class marshaled In and Out. The caller creates the PropVariant object, and
        /// the native side writes the value into it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetViewProperty(
            IntPtr pidl,
            ref PropertyKey propkey,
            [In, Out] PropVariant ppropvar);

        /// <summary>
        /// pszPropList goes out as a UTF-16 string through LPWStr, for the item named by pidl.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetTileViewProperties(
            IntPtr pidl,
            [MarshalAs(UnmanagedType.LPWStr)] string pszPropList);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetExtendedTileViewProperties(
            IntPtr pidl,
            [MarshalAs(UnmanagedType.LPWStr)] string pszPropList);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetText(
            FVTEXTTYPE iType,
            [MarshalAs(UnmanagedType.LPWStr)] string pwszText);

        /// <summary>
        /// dwMask chooses which FOLDERFLAGS bits dwFlags changes, so bits outside the mask keep
        /// their current state.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetCurrentFolderFlags(FOLDERFLAGS dwMask, FOLDERFLAGS dwFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetCurrentFolderFlags(out FOLDERFLAGS pdwFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetSortColumnCount(out int pcColumns);

        /// <summary>
        /// SizeParamIndex 1 makes cColumns the array length, so rgSortColumns must hold at least
        /// cColumns entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetSortColumns(
            [MarshalAs(
                UnmanagedType.LPArray,
                SizeParamIndex = 1)]
            SORTCOLUMN[] rgSortColumns,
            int cColumns);

        /// <summary>
        /// The array is Out-only and sized by cColumns, so it must be allocated before the call.
        /// For example, if GetSortColumnCount reports 2, pass a SORTCOLUMN[2] with cColumns 2, and
        /// both entries are filled on return.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetSortColumns(
            [Out,
            MarshalAs(
                UnmanagedType.LPArray,
                SizeParamIndex = 1)]
            SORTCOLUMN[] rgSortColumns,
            int cColumns);

        /// <summary>
        /// iItem is a zero-based index, as in Item. riid travels by pointer, and ppv comes back as
        /// an object to cast to that interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetItem(
            int iItem,
            [MarshalAs(UnmanagedType.LPStruct)] Guid riid,
            [MarshalAs(UnmanagedType.IUnknown)]
            out object ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetVisibleItem(
            int iStart,
            bool fPrevious,
            out int piItem);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetSelectedItem(int iStart, out int piItem);

        /// <summary>
        /// ppsia returns the chosen items as an IShellItemArray, which the caller enumerates
        /// instead of walking indexes.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetSelection(
            bool fNoneImpliesFolder,
            out IShellItemArray ppsia);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetSelectionState(IntPtr pidl, out SVSIF pdwFlags);

        /// <summary>
        /// pszVerb is marshaled through LPStr as an ANSI string, unlike the LPWStr text parameters
        /// elsewhere in this interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT InvokeVerbOnSelection([MarshalAs(UnmanagedType.LPStr)] string pszVerb);

        /// <summary>
        /// uViewMode and iImageSize are set in one call. GetViewModeAndIconSize returns the same
        /// pair through out values.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetViewModeAndIconSize(
            FOLDERVIEWMODE uViewMode,
            int iImageSize);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetViewModeAndIconSize(
            out FOLDERVIEWMODE puViewMode,
            out int piImageSize);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetGroupSubsetCount(int cVisibleRows);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetGroupSubsetCount(out int pcVisibleRows);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetRedraw(
            bool fRedrawOn);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT IsMoveInSameFolder();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT DoRename();
    }
}
