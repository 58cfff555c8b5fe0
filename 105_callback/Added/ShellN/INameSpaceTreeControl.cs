using System;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace ShellN
{
    [ComImport, Guid("028212A3-B627-47e9-8856-C14265554E4F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface INameSpaceTreeControl
    {
        [PreserveSig] HRESULT Initialize(IntPtr hwndParent, ref RECT prc, int nsctsFlags);
        [PreserveSig] HRESULT TreeAdvise([MarshalAs(UnmanagedType.IUnknown)] object punk, out int pdwCookie);
        [PreserveSig] HRESULT TreeUnadvise(int dwCookie);
        [PreserveSig] HRESULT AppendRoot(IShellItem psiRoot, SHCONTF grfEnumFlags, int grfRootStyle, IntPtr pif);
        [PreserveSig] HRESULT InsertRoot(int iIndex, IShellItem psiRoot, SHCONTF grfEnumFlags, int grfRootStyle, IntPtr pif);
        [PreserveSig] HRESULT RemoveRoot(IShellItem psiRoot);
        [PreserveSig] HRESULT RemoveAllRoots();
        [PreserveSig] HRESULT GetRootItems(out IShellItemArray ppsiaRootItems);
        [PreserveSig] HRESULT SetItemState(IShellItem psi, NSTCITEMSTATE nstcisMask, NSTCITEMSTATE nstcisFlags);
        [PreserveSig] HRESULT GetItemState(IShellItem psi, NSTCITEMSTATE nstcisMask, out NSTCITEMSTATE pnstcisFlags);
        [PreserveSig] HRESULT GetSelectedItems(out IShellItemArray psiaItems);
        [PreserveSig] HRESULT GetItemCustomState(IShellItem psi, out int piStateNumber);
        [PreserveSig] HRESULT SetItemCustomState(IShellItem psi, int iStateNumber);
        [PreserveSig] HRESULT EnsureItemVisible(IShellItem psi);
        [PreserveSig] HRESULT SetTheme([MarshalAs(UnmanagedType.LPWStr)] string pszTheme);
        [PreserveSig] HRESULT GetNextItem(IShellItem psi, NSTCGNI nstcgi, out IShellItem ppsiNext);
        [PreserveSig] HRESULT HitTest(ref POINT ppt, out IShellItem ppsiOut);
        [PreserveSig] HRESULT GetItemRect(IShellItem psi, out RECT prect);
        [PreserveSig] HRESULT CollapseAll();
    }
}
