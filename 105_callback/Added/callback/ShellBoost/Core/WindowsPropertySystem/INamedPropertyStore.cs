using System.Runtime.InteropServices;
using ShellN;

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    [ComImport, Guid("71604b0f-97b0-4764-8577-2f13e98a1422"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface INamedPropertyStore
    {
        [PreserveSig]
        HRESULT GetNamedValue([MarshalAs(UnmanagedType.LPWStr)] string pszName, [In, Out] PropVariant ppropvar);

        [PreserveSig]
        HRESULT SetNamedValue([MarshalAs(UnmanagedType.LPWStr)] string pszName, [In] PropVariant propvar);

        [PreserveSig]
        HRESULT GetNameCount(out int pdwCount);

        [PreserveSig]
        HRESULT GetNameAt(int iProp, [MarshalAs(UnmanagedType.BStr)] out string pbstrName);
    }
}
