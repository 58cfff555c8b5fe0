using System;
using System.Runtime.InteropServices;
using ShellN;

namespace callback.ShellBoost.Core.WindowsShell
{
    [ComImport, Guid("b722bccb-4e68-101b-a2bc-00aa00404770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IOleCommandTarget
    {
        [PreserveSig]
        HRESULT QueryStatus([MarshalAs(UnmanagedType.LPStruct)] Guid pguidCmdGroup, int cCmds, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] OLECMD[] prgCmds, ref OLECMDTEXT pCmdText);

        [PreserveSig]
        HRESULT Exec([MarshalAs(UnmanagedType.LPStruct)] Guid pguidCmdGroup, int nCmdID, OLECMDEXECOPT nCmdexecopt, [MarshalAs(UnmanagedType.Struct)] ref object pvaIn, [MarshalAs(UnmanagedType.Struct)] ref object pvaOut);
    }
}
