using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace ShellN
{
    [ComImport, Guid("886d8eeb-8cf2-4446-8d02-cdba1dbdcf99"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IPropertyStore
    {
        [PreserveSig]
        HRESULT GetCount(out int cProps);

        [PreserveSig]
        HRESULT GetAt(int iProp, out PropertyKey pkey);

        [PreserveSig]
        HRESULT GetValue(ref PropertyKey key, [In, Out] PropVariant pv);

        [PreserveSig]
        HRESULT SetValue(ref PropertyKey key, [In] PropVariant propvar);

        [PreserveSig]
        HRESULT Commit();
    }
}
