using System;
using System.Runtime.InteropServices;

namespace ShellN
{
    [ComImport, Guid("00000114-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOleWindow
    {
        [PreserveSig]
        HRESULT GetWindow(out IntPtr phwnd);

        [PreserveSig]
        HRESULT ContextSensitiveHelp(bool fEnterMode);
    }
}
