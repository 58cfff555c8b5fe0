using System;
using System.Runtime.InteropServices;

namespace ShellN
{
    [ComImport, Guid("b3a4b685-b685-4805-99d9-5dead2873236"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IParentAndItem
    {
        [PreserveSig] HRESULT SetParentAndItem(IntPtr pidlParent, IShellFolder psf, IntPtr pidlChild);
        [PreserveSig] HRESULT GetParentAndItem(IntPtr ppidlParent, out IShellFolder ppsf, out IntPtr ppidlChild);
    }
}
