/*
 * Declares a COM interface that stores and returns a WIN32_FIND_DATA record. Both methods pass the
 * structure by ref, so GetFindData fills a structure the caller has already allocated.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport]
    [Guid("01E18D10-4D8B-11d2-855D-006008059367")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IFileSystemBindData
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetFindData(ref WIN32_FIND_DATA pfd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetFindData(ref WIN32_FIND_DATA pfd);
    }
}
