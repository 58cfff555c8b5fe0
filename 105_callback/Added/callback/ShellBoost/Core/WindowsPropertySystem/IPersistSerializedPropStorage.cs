using System;
using System.Runtime.InteropServices;
using ShellN;

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    [ComImport, Guid("e318ad57-0aa0-450f-aca5-6fab7103d917"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IPersistSerializedPropStorage
    {
        [PreserveSig]
        HRESULT SetFlags(int flags);

        [PreserveSig]
        HRESULT SetPropertyStorage(IntPtr psps, int cb);

        [PreserveSig]
        HRESULT GetPropertyStorage(out IntPtr ppsps, out int pcb);
    }
}
