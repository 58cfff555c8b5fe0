using System;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using Vanara.PInvoke;

namespace Melvitia.ShellExtensions.DragDropHandler.Interop
{
    /// <summary>
    /// The shell calls the drop handler makes, behind an interface so the helper can be given a fake shell in tests.
    /// </summary>
    internal interface IShell32
    {
        bool SHGetPathFromIDList(PIDL pidl, StringBuilder pszPath);

        HRESULT SHCreateDataObject(PIDL pidlFolder, uint cidl, IntPtr[] apidl, IDataObject pdtInner, in Guid riid, out IDataObject ppv);

        uint DragQueryFile(HDROP hDrop, uint iFile, ref string lpszFile, uint cch);
    }
}
