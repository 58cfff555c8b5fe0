using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport, Guid("b824b49d-22ac-4161-ac8a-9916e8fa3f7f"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IInitializeWithStream
    {
        [PreserveSig]
        HRESULT Initialize(System.Runtime.InteropServices.ComTypes.IStream pstream, STGM grfMode);
    }
}
