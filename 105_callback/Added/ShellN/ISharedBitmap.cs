using System;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport, Guid("091162a4-bc96-411f-aae8-c5122cd03363"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ISharedBitmap
    {
        [PreserveSig] HRESULT GetSharedBitmap(out IntPtr phbm);
        [PreserveSig] HRESULT GetSize(out tagSIZE pSize);
        [PreserveSig] HRESULT GetFormat(out WTS_ALPHATYPE pat);
        [PreserveSig] HRESULT InitializeBitmap(IntPtr hbm, WTS_ALPHATYPE wtsAT);
        [PreserveSig] HRESULT Detach(out IntPtr phbm);
    }
}
