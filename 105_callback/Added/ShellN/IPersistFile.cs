using System;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport, Guid("0000010b-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IPersistFile
    {
        [PreserveSig] HRESULT GetClassID(out Guid pClassID);
        [PreserveSig] HRESULT IsDirty();
        [PreserveSig] HRESULT Load([MarshalAs(UnmanagedType.LPWStr)] string pszFileName, STGM dwMode);
        [PreserveSig] HRESULT Save([MarshalAs(UnmanagedType.LPWStr)] string pszFileName, bool fRemember);
        [PreserveSig] HRESULT SaveCompleted([MarshalAs(UnmanagedType.LPWStr)] string pszFileName);
        [PreserveSig] HRESULT GetCurFile(out IntPtr ppszFileName);
    }
}
