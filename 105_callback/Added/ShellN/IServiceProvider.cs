using System;
using System.Runtime.InteropServices;

namespace ShellN
{
    [ComImport, Guid("6d5140c1-7436-11ce-8034-00aa006009fa"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IServiceProvider
    {
        [PreserveSig]
        HRESULT QueryService([MarshalAs(UnmanagedType.LPStruct)] Guid siid, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out object ppvObj);
    }
}
