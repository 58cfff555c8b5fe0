using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport, Guid("b7d14566-0509-4cce-a71f-0a554233bd9b"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IInitializeWithFile
    {
        [PreserveSig]
        HRESULT Initialize([MarshalAs(UnmanagedType.LPWStr)] string pszFilePath, STGM grfMode);
    }
}
