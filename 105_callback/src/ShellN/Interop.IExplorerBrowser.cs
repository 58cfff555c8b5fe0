/*
 * Declares the COM interface for hosting an Explorer browser control inside a parent window. A
 * host initializes it with a window handle and rectangle and subscribes an IExplorerBrowserEvents
 * sink through Advise. It navigates with BrowseToIDList or BrowseToObject and reads the active
 * view through GetCurrentView. The Advise cookie is the only handle on the subscription and must
 * be passed back to Unadvise. Every method keeps the native HRESULT because of PreserveSig.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport]
    [Guid("dfd3b6b5-c10c-4be9-85f6-a66969f402f6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IExplorerBrowser
    {
        /// <summary>
        /// pfs is a raw pointer rather than a ref FOLDERSETTINGS, so the caller decides whether to
        /// supply settings here.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Initialize(IntPtr hwndParent, ref RECT prc, IntPtr pfs);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Destroy();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetRect(IntPtr phdwp, RECT rcBrowser);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetPropertyBag([MarshalAs(UnmanagedType.LPWStr)] string pszPropertyBag);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetEmptyText([MarshalAs(UnmanagedType.LPWStr)] string pszEmptyText);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetFolderSettings(ref FOLDERSETTINGS pfs);

        /// <summary>
        /// Keep the returned cookie, because Unadvise needs that exact value to detach psbe.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Advise(
            IExplorerBrowserEvents psbe,
            out uint pdwCookie);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT Unadvise(uint dwCookie);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetOptions(EXPLORER_BROWSER_OPTIONS dwFlag);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetOptions(out EXPLORER_BROWSER_OPTIONS pdwFlag);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT BrowseToIDList(IntPtr pidl, SBSP uFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT BrowseToObject(
            [MarshalAs(UnmanagedType.IUnknown)]
            object punk,
            SBSP uFlags);

        /// <summary>
        /// punk is marshaled as a bare IUnknown, so any COM object can be passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT FillFromObject(
            [MarshalAs(UnmanagedType.IUnknown)]
            object punk,
            EXPLORER_BROWSER_FILL_FLAGS dwFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT RemoveAll();

        /// <summary>
        /// LPStruct passes riid by pointer, matching a native REFIID. ppv comes back as a plain
        /// object that the caller casts to the interface named by riid.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetCurrentView(
            [MarshalAs(UnmanagedType.LPStruct)] Guid riid, 
            [MarshalAs(UnmanagedType.IUnknown)]
            out object ppv);
    }
}
