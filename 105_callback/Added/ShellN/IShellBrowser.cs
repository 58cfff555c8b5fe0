using System;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport, Guid("000214E2-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IShellBrowser
    {
        [PreserveSig] HRESULT GetWindow(out IntPtr phwnd);
        [PreserveSig] HRESULT ContextSensitiveHelp(bool fEnterMode);
        [PreserveSig] HRESULT InsertMenusSB(IntPtr hmenuShared, IntPtr lpMenuWidths);
        [PreserveSig] HRESULT SetMenuSB(IntPtr hmenuShared, IntPtr holemenuRes, IntPtr hwndActiveObject);
        [PreserveSig] HRESULT RemoveMenusSB(IntPtr hmenuShared);
        [PreserveSig] HRESULT SetStatusTextSB([MarshalAs(UnmanagedType.LPWStr)] string pszStatusText);
        [PreserveSig] HRESULT EnableModelessSB(bool fEnable);
        [PreserveSig] HRESULT TranslateAcceleratorSB(IntPtr pmsg, short wID);
        [PreserveSig] HRESULT BrowseObject(IntPtr pidl, SBSP wFlags);
        [PreserveSig] HRESULT GetViewStateStream(int grfMode, out IntPtr ppStrm);
        [PreserveSig] HRESULT GetControlWindow(FCW id, out IntPtr phwnd);
        [PreserveSig] HRESULT SendControlMsg(FCW id, int uMsg, IntPtr wParam, IntPtr lParam, out IntPtr pret);
        [PreserveSig] HRESULT QueryActiveShellView(out IShellView ppshv);
        [PreserveSig] HRESULT OnViewWindowActive(IShellView pshv);
        [PreserveSig] HRESULT SetToolbarItems(IntPtr lpButtons, int nButtons, int uFlags);
    }
}
