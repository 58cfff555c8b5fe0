using System;
using System.Runtime.InteropServices;

namespace ShellN
{
    [ComImport, Guid("1AC3D9F0-175C-11d1-95BE-00609797EA4F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IPersistFolder2
    {
        [PreserveSig] HRESULT GetClassID(out Guid pClassID);
        [PreserveSig] HRESULT Initialize(IntPtr pidl);
        [PreserveSig] HRESULT GetCurFolder(out IntPtr ppidl);
    }
}
