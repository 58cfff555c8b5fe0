/*
 * Extends IFileSystemBindData with a 64-bit file ID and a junction class ID. .NET does not place
 * inherited members into a derived COM interface's vtable. So the base methods are redeclared with
 * new first, in the base order, and the added methods follow.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport]
    [Guid("3acf075f-71db-4afa-81f0-3fc4fdf2a5b8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IFileSystemBindData2 : IFileSystemBindData
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT SetFindData(ref WIN32_FIND_DATA pfd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        new HRESULT GetFindData(ref WIN32_FIND_DATA pfd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetFileID(ulong liFileID);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetFileID(out ulong pliFileID);

        /// <summary>
        /// LPStruct passes clsid by pointer, while GetJunctionCLSID returns the value through a
        /// plain out Guid.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT SetJunctionCLSID([MarshalAs(UnmanagedType.LPStruct)] Guid clsid);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        HRESULT GetJunctionCLSID(out Guid pclsid);
    }
}
