/*
 * Declares the event sink that an IExplorerBrowser calls while navigating; a managed class
 * implementing it is registered through IExplorerBrowser.Advise. Each callback returns an HRESULT
 * to the browser, and the folder arrives as a native item ID list pointer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport]
    [Guid("361bbdc7-e6ee-4e13-be58-58e2240c810f")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IExplorerBrowserEvents
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT OnNavigationPending(IntPtr pidlFolder);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT OnViewCreated(IShellView psv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT OnNavigationComplete(IntPtr pidlFolder);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT OnNavigationFailed(IntPtr pidlFolder);
    }
}
