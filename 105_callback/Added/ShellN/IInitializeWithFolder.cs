using System.Runtime.InteropServices;

namespace ShellN
{
    [ComImport, Guid("6f4aa589-1c69-4d18-8f4a-2c7e1f0e3b6c"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IInitializeWithFolder
    {
        [PreserveSig] HRESULT Initialize(IShellFolder psf);
    }
}
