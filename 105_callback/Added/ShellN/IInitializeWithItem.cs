using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport, Guid("7f73be3f-fb79-493c-a6c7-7ee14e245841"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IInitializeWithItem
    {
        [PreserveSig]
        HRESULT Initialize(IShellItem psi, STGM grfMode);
    }
}
