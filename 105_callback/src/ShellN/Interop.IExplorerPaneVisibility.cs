/*
 * Declares the interface used to ask how an Explorer pane should appear. ep names the pane by a
 * GUID passed by pointer through LPStruct, and peps returns its state.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport]
    [Guid("e07010ec-bc17-44c0-97b0-46c7c95b9edc")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IExplorerPaneVisibility
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetPaneState(
            [MarshalAs(UnmanagedType.LPStruct)] Guid ep,
            out EXPLORERPANESTATE peps);
    }
}
