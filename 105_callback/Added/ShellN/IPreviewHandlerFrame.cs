using System;
using System.Runtime.InteropServices;

namespace ShellN
{
    [ComImport, Guid("fec87aaf-35f9-447a-adb7-20234491401a"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IPreviewHandlerFrame
    {
        [PreserveSig] HRESULT GetWindowContext(IntPtr pinfo);
        [PreserveSig] HRESULT TranslateAcceleratorW(ref System.Windows.Interop.MSG pmsg);
    }
}
