using System;
using System.Runtime.InteropServices;

namespace ShellN
{
    [ComImport, Guid("000214EA-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IPersistFolder
    {
        [PreserveSig] HRESULT GetClassID(out Guid pClassID);
        [PreserveSig] HRESULT Initialize(IntPtr pidl);
    }
}
