using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport, Guid("196bf9a5-b346-4ef0-aa1e-5dcdb76768b1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IPreviewHandlerVisuals
    {
        [PreserveSig]
        HRESULT SetBackgroundColor(int color);

        [PreserveSig]
        HRESULT SetFont(ref LOGFONT plf);

        [PreserveSig]
        HRESULT SetTextColor(int color);
    }
}
