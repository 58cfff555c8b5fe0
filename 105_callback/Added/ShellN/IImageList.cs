using System;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    /// <summary>
    /// The system image list; the slots before GetIcon are declared so that it sits at its vtable
    /// place.
    /// </summary>
    [ComImport, Guid("46EB5926-582E-4017-9FDF-E8998DAA0950"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IImageList
    {
        [PreserveSig] HRESULT Add(IntPtr hbmImage, IntPtr hbmMask, out int pi);
        [PreserveSig] HRESULT ReplaceIcon(int i, IntPtr hicon, out int pi);
        [PreserveSig] HRESULT SetOverlayImage(int iImage, int iOverlay);
        [PreserveSig] HRESULT Replace(int i, IntPtr hbmImage, IntPtr hbmMask);
        [PreserveSig] HRESULT AddMasked(IntPtr hbmImage, int crMask, out int pi);
        [PreserveSig] HRESULT Draw(IntPtr pimldp);
        [PreserveSig] HRESULT Remove(int i);
        [PreserveSig] HRESULT GetIcon(int i, ILD flags, out IntPtr picon);
    }
}
