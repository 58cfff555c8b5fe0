// Stand-in (continued): the id-list and drag-and-drop calls a drop handler makes. An id list is the
// path it names (see PIDL); a data object is a WinForms DataObject holding the file drop; an HDROP is
// a DROPFILES block in native memory, read as the shell does.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace Vanara.PInvoke
{
    public static partial class Shell32
    {
        /// <summary>Attributes of a shell item.</summary>
        [Flags]
        public enum SFGAO : uint
        {
            SFGAO_LINK = 0x00010000,
            SFGAO_FOLDER = 0x20000000,
            SFGAO_FILESYSTEM = 0x40000000,
        }

        private const uint FileCountQuery = 0xFFFFFFFF;

        /// <summary>Writes the path of the id list into <paramref name="pszPath"/>; false for an empty id list.</summary>
        public static bool SHGetPathFromIDList(PIDL pidl, StringBuilder pszPath)
        {
            pszPath.Clear();
            if (pidl is null || pidl.IsInvalid)
            {
                return false;
            }

            pszPath.Append(pidl.Path);
            return true;
        }

        /// <summary>The id list of a path; only file-system items have one here.</summary>
        public static HRESULT SHParseDisplayName([MarshalAs(UnmanagedType.LPWStr)] string pszName, [In, Optional] IntPtr pbc, out PIDL ppidl, SFGAO sfgaoIn, out SFGAO psfgaoOut)
        {
            psfgaoOut = 0;
            if (string.IsNullOrEmpty(pszName) || !(System.IO.File.Exists(pszName) || System.IO.Directory.Exists(pszName)))
            {
                ppidl = new PIDL(string.Empty);
                return HRESULT.E_INVALIDARG;
            }

            ppidl = new PIDL(System.IO.Path.GetFullPath(pszName));
            var attributes = SFGAO.SFGAO_FILESYSTEM | (System.IO.Directory.Exists(pszName) ? SFGAO.SFGAO_FOLDER : 0);
            psfgaoOut = attributes & sfgaoIn;
            return HRESULT.S_OK;
        }

        /// <summary>
        /// A data object holding the items (child id lists of <paramref name="pidlFolder"/>) as a file drop, on top of
        /// <paramref name="pdtInner"/> when given.
        /// </summary>
        public static HRESULT SHCreateDataObject([In, Optional] PIDL pidlFolder, uint cidl, [In, Optional] IntPtr[] apidl, [In, Optional] IDataObject pdtInner, in Guid riid, out IDataObject ppv)
        {
            var dataObject = pdtInner is null ? new System.Windows.Forms.DataObject() : new System.Windows.Forms.DataObject(pdtInner);
            if (cidl > 0 && apidl != null)
            {
                var folder = pidlFolder?.Path ?? string.Empty;
                var paths = apidl.Take((int)cidl).Select(p => System.IO.Path.Combine(folder, new PIDL(p).Path)).ToArray();
                dataObject.SetData(System.Windows.Forms.DataFormats.FileDrop, paths);
            }

            ppv = dataObject;
            return HRESULT.S_OK;
        }

        /// <summary>
        /// With <paramref name="iFile"/> 0xFFFFFFFF: the number of files of the drop. Otherwise the length of file
        /// <paramref name="iFile"/>'s path, copied (at most <paramref name="cch"/> - 1 characters) into the buffer of
        /// <paramref name="lpszFile"/> when <paramref name="cch"/> isn't 0.
        /// </summary>
        public static unsafe uint DragQueryFile(HDROP hDrop, uint iFile, [MarshalAs(UnmanagedType.LPWStr)] string lpszFile, uint cch)
        {
            var files = ReadDropFiles(hDrop.DangerousGetHandle());
            if (iFile == FileCountQuery)
            {
                return (uint)files.Length;
            }

            if (iFile >= files.Length)
            {
                return 0;
            }

            var path = files[iFile];
            if (cch == 0 || lpszFile is null)
            {
                return (uint)path.Length;
            }

            var count = Math.Min(path.Length, Math.Min((int)cch - 1, lpszFile.Length - 1));
            fixed (char* buffer = lpszFile)
            {
                for (var i = 0; i < count; i++)
                {
                    buffer[i] = path[i];
                }

                buffer[count] = '\0';
            }

            return (uint)count;
        }

        // DROPFILES: DWORD pFiles (offset of the list), POINT pt, BOOL fNC, BOOL fWide; then the
        // zero-separated list of paths, ended by an empty one.
        private static string[] ReadDropFiles(IntPtr dropFiles)
        {
            if (dropFiles == IntPtr.Zero)
            {
                return Array.Empty<string>();
            }

            var offset = Marshal.ReadInt32(dropFiles);
            var wide = Marshal.ReadInt32(dropFiles, 16) != 0;
            var files = new System.Collections.Generic.List<string>();
            var current = dropFiles + offset;
            while (true)
            {
                var path = wide ? Marshal.PtrToStringUni(current) : Marshal.PtrToStringAnsi(current);
                if (string.IsNullOrEmpty(path))
                {
                    break;
                }

                files.Add(path!);
                current += (path!.Length + 1) * (wide ? 2 : 1);
            }

            return files.ToArray();
        }
    }
}
