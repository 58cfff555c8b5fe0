/*
 * Declares a one-method COM interface that returns a folder type as a GUID through its out
 * parameter.
 */
using System;
using System.Runtime.InteropServices;

namespace ShellN
{
    [ComImport]
    [Guid("053B4A86-0DC9-40A3-B7ED-BC6A2E951F48")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IFolderType
    {
        HRESULT GetFolderType(out Guid pTypeId);
    }
}
