using System;
using System.Runtime.InteropServices;

namespace ShellN
{
    [ComImport, Guid("FC4801A3-2BA9-11CF-A229-00AA003D7352"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IObjectWithSite
    {
        [PreserveSig]
        HRESULT SetSite([MarshalAs(UnmanagedType.IUnknown)] object pUnkSite);

        [PreserveSig]
        HRESULT GetSite([MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppvSite);
    }
}
