using System;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport, Guid("8895b1c6-b41f-4c1c-a562-0d564250836f"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IPreviewHandler
    {
        [PreserveSig]
        HRESULT SetWindow(IntPtr hwnd, ref RECT prc);

        [PreserveSig]
        HRESULT SetRect(ref RECT prc);

        [PreserveSig]
        HRESULT DoPreview();

        [PreserveSig]
        HRESULT Unload();

        [PreserveSig]
        HRESULT SetFocus();

        [PreserveSig]
        HRESULT QueryFocus(IntPtr phwnd);

        [PreserveSig]
        HRESULT TranslateAcceleratorW(ref System.Windows.Interop.MSG pmsg);
    }
}
