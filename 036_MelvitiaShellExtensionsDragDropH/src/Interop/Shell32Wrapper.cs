/*
 * Forwards each IShell32 member to the matching Shell32 P/Invoke from the Vanara library and adds
 * no logic of its own. Code such as DragDropInteropHelper therefore depends on the IShell32
 * interface instead of on static calls. The class is excluded from coverage measurement.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using Vanara.PInvoke;
using static Vanara.PInvoke.Shell32;

namespace Melvitia.ShellExtensions.DragDropHandler.Interop
{
    [ExcludeFromCodeCoverage]
    internal sealed class Shell32Wrapper : IShell32
    {
        /// <summary>
        /// Returns false when the pidl has no file-system path.
        /// </summary>
        public bool SHGetPathFromIDList(PIDL pidl, StringBuilder pszPath)
            => Shell32.SHGetPathFromIDList(pidl, pszPath);

        public HRESULT SHParseDisplayName(
            [MarshalAs(UnmanagedType.LPWStr)] string pszName,
            [In, Optional] IntPtr pbc,
            out PIDL ppidl,
            SFGAO sfgaoIn,
            out SFGAO psfgaoOut)
            => Shell32.SHParseDisplayName(pszName, pbc, out ppidl, sfgaoIn, out psfgaoOut);

        public HRESULT SHCreateDataObject(
            [In, Optional] PIDL pidlFolder,
            uint cidl,
            [In, Optional, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] IntPtr[] apidl,
            [In, Optional] IDataObject pdtInner,
            in System.Guid riid,
            out IDataObject ppv)
            => Shell32.SHCreateDataObject(pidlFolder, cidl, apidl, pdtInner, riid, out ppv);

        /// <summary>
        /// Called both to count the dropped files and to read their names, using the index and
        /// buffer-size conventions in GetFileList.
        /// </summary>
        public uint DragQueryFile(HDROP hDrop, uint iFile, ref string lpszFile, uint cch)
            => Shell32.DragQueryFile(hDrop, iFile, lpszFile, cch);

        /// <summary>
        /// The explicit interface member forwards to the public overload, passing riid by reference
        /// with in.
        /// </summary>
        HRESULT IShell32.SHCreateDataObject(
            PIDL pidlFolder,
            uint cidl,
            IntPtr[] apidl,
            IDataObject pdtInner,
            in System.Guid riid,
            out IDataObject ppv)
            => SHCreateDataObject(pidlFolder, cidl, apidl, pdtInner, in riid, out ppv);
    }
}
