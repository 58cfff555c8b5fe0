/*
 * Builds FILEDESCRIPTOR values, the per-file record of the CFSTR_FILEDESCRIPTOR drag-and-drop
 * format, from a path, a FileInfo or a shell ID list, and defines DROPDESCRIPTION for drag
 * feedback text. Each builder starts with FD_UNICODE and a name, then fills a size, attribute or
 * time field only when a value is available, setting that field's FD flag, so readers must go by
 * dwFlags. FromFilePath wraps FromFileInfo. FromIdList reads a ShellItem's property values, sends
 * a real file system path to FromFilePath, or otherwise falls back to an Item's properties.
 */
using System;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>
    /// Represents information about a shell item in CFSTR_FILEDESCRIPTOR format.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FILEDESCRIPTOR
    {
        /// <summary>
        /// Flags that indicate which fields are valid.
        /// </summary>
        public FD dwFlags;

        /// <summary>
        /// Class ID.
        /// </summary>
        public Guid clsid;

        /// <summary>
        /// Size.
        /// </summary>
        public Size sizel;

        /// <summary>
        /// Point.
        /// </summary>
        public Point pointl;

        /// <summary>
        /// File attributes.
        /// </summary>
        public FileAttributes dwFileAttributes;

        /// <summary>
        /// Creation time.
        /// </summary>
        public long ftCreationTime;

        /// <summary>
        /// Last access time.
        /// </summary>
        public long ftLastAccessTime;

        /// <summary>
        /// Last write time.
        /// </summary>
        public long ftLastWriteTime;

        /// <summary>
        /// Size.
        /// </summary>
        public uint nFileSizeHigh;

        /// <summary>
        /// Size.
        /// </summary>
        public uint nFileSizeLow;

        /// <summary>
        /// File name.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string cFileName;

        public override string ToString() => cFileName;

        /// <summary>
        /// Initializes a new instance using the properties of the file at the specified path.
        /// </summary>
        /// <param name="filePath">A file path.</param>
        /// <returns>A <see cref="FILEDESCRIPTOR"/>.</returns>
        public static FILEDESCRIPTOR FromFilePath(string filePath)
        {
            if (filePath is null)
                throw new System.ArgumentNullException(nameof(filePath));

            // A FileInfo is built even for a missing path; FromFileInfo then fills only the name.
            return FromFileInfo(new FileInfo(filePath));
        }

        /// <summary>
        /// Initializes a new instance using the properties of a shell item.
        /// </summary>
        /// <param name="idList">An ID list referencing a shell item.</param>
        /// <returns>A <see cref="FILEDESCRIPTOR"/>.</returns>
        public static FILEDESCRIPTOR FromIdList(IWithIdList idList)
        {
            if (idList is null)
                throw new System.ArgumentNullException(nameof(idList));

            if (idList.IdList is null)
                throw new System.ArgumentException(null, nameof(idList));

            // ShellItem instances are read through their property values; any other IWithIdList
            // goes through an Item bound to the same ID list.
            if (idList is ShellItem item)
            {
                var result = new FILEDESCRIPTOR
                {
                    dwFlags = FD.FD_UNICODE,
                    cFileName = item.DisplayName,
                };

                // Each property that is found sets its flag; a missing property leaves its field
                // zero and its flag clear.
                if (item.TryGetPropertyValue(WindowsPropertySystem.System.Size, out long size))
                {
                    result.dwFlags |= FD.FD_FILESIZE;
                    // The 64-bit size is split into two 32-bit halves: 5,000,000,000 bytes gives
                    // nFileSizeLow 705,032,704 and nFileSizeHigh 1.
                    result.nFileSizeLow = (uint)(size & 0xFFFFFFFF);
                    result.nFileSizeHigh = (uint)(size >> 32);
                }

                if (item.TryGetPropertyValue(WindowsPropertySystem.System.FileAttributes, out FileAttributes attributes))
                {
                    result.dwFlags |= FD.FD_ATTRIBUTES;
                    result.dwFileAttributes = attributes;
                }

                // Dates are stored as UTC FILETIME values, 100-nanosecond ticks since 1601, and
                // only when IsValidFileTime accepts them; otherwise the flag stays clear.
                if (item.TryGetPropertyValue(WindowsPropertySystem.System.DateCreated, out System.DateTime dt) && dt.IsValidFileTime())
                {
                    result.dwFlags |= FD.FD_CREATETIME;
                    result.ftCreationTime = dt.ToFileTimeUtc();
                }

                if (item.TryGetPropertyValue(WindowsPropertySystem.System.DateAccessed, out dt) && dt.IsValidFileTime())
                {
                    result.dwFlags |= FD.FD_ACCESSTIME;
                    result.ftLastAccessTime = dt.ToFileTimeUtc();
                }

                if (item.TryGetPropertyValue(WindowsPropertySystem.System.DateModified, out dt) && dt.IsValidFileTime())
                {
                    result.dwFlags |= FD.FD_WRITESTIME;
                    result.ftLastWriteTime = dt.ToFileTimeUtc();
                }

                return result;
            }
            else
            {
                var item2 = Item.FromIDList(idList, true);

                // If idList points to a real file, delegate to FromFilePath
                var path = item2.SIGDN_FILESYSPATH;
                // An item with a file system path takes the file's own metadata, so cFileName
                // becomes the file's leaf name rather than the shell display name.
                if (!string.IsNullOrWhiteSpace(path))
                {
                    var fd = FromFilePath(path);
                    // FileInfo.Exists is false for a directory, so FromFileInfo set only the name;
                    // this adds the directory's attributes while size and times stay unset.
                    if (Directory.Exists(path))
                    {
                        fd.dwFlags |= FD.FD_ATTRIBUTES;
                        fd.dwFileAttributes = new DirectoryInfo(path).Attributes;
                    }
                    return fd;
                }

                // Without a file system path the normal display name is used and only the
                // properties the Item exposes are filled.
                var result = new FILEDESCRIPTOR
                {
                    dwFlags = FD.FD_UNICODE,
                    cFileName = item2.SIGDN_NORMALDISPLAY,
                };

                // Each nullable property follows the same rule as the ShellItem branch: no value,
                // no flag.
                var size = item2.Size;
                if (size.HasValue)
                {
                    result.dwFlags |= FD.FD_FILESIZE;
                    result.nFileSizeLow = (uint)(size.Value & 0xFFFFFFFF);
                    result.nFileSizeHigh = (uint)(size.Value >> 32);
                }

                var attributes = item2.FileAttributes;
                if (attributes.HasValue)
                {
                    result.dwFlags |= FD.FD_ATTRIBUTES;
                    result.dwFileAttributes = attributes.Value;
                }

                var dt = item2.DateCreated;
                if (dt.HasValue && dt.Value.IsValidFileTime())
                {
                    result.dwFlags |= FD.FD_CREATETIME;
                    result.ftCreationTime = dt.Value.ToFileTimeUtc();
                }

                dt = item2.DateAccessed;
                if (dt.HasValue && dt.Value.IsValidFileTime())
                {
                    result.dwFlags |= FD.FD_ACCESSTIME;
                    result.ftLastAccessTime = dt.Value.ToFileTimeUtc();
                }

                dt = item2.DateModified;
                if (dt.HasValue && dt.Value.IsValidFileTime())
                {
                    result.dwFlags |= FD.FD_WRITESTIME;
                    result.ftLastWriteTime = dt.Value.ToFileTimeUtc();
                }

                return result;
            }
        }

        /// <summary>
        /// Initializes a new instance from a file info.
        /// </summary>
        /// <param name="info">A <see cref="FileInfo"/>.</param>
        /// <returns>A <see cref="FILEDESCRIPTOR"/>.</returns>
        public static FILEDESCRIPTOR FromFileInfo(FileInfo info)
        {
            if (info is null)
                throw new System.ArgumentNullException(nameof(info));

            var result = new FILEDESCRIPTOR
            {
                dwFlags = FD.FD_UNICODE,
                cFileName = info.Name,
            };

            // A file that does not exist yields a descriptor with only FD_UNICODE and cFileName.
            if (info.Exists)
            {
                // Attributes and size are flagged together because both come straight from the
                // existing file; each time is flagged on its own after validation.
                result.dwFlags |= FD.FD_ATTRIBUTES | FD.FD_FILESIZE;
                result.nFileSizeLow = (uint)(info.Length & 0xFFFFFFFF);
                result.nFileSizeHigh = (uint)(info.Length >> 32);
                result.dwFileAttributes = info.Attributes;

                if (info.CreationTimeUtc.IsValidFileTime())
                {
                    result.ftCreationTime = info.CreationTimeUtc.ToFileTimeUtc();
                    result.dwFlags |= FD.FD_CREATETIME;
                }
                if (info.LastAccessTimeUtc.IsValidFileTime())
                {
                    result.ftLastAccessTime = info.LastAccessTimeUtc.ToFileTimeUtc();
                    result.dwFlags |= FD.FD_ACCESSTIME;
                }
                if (info.LastWriteTimeUtc.IsValidFileTime())
                {
                    result.ftLastWriteTime = info.LastWriteTimeUtc.ToFileTimeUtc();
                    result.dwFlags |= FD.FD_WRITESTIME;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Specifies the content of a dragged shell item.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DROPDESCRIPTION
    {
        /// <summary>
        /// Type of Drop Image.
        /// </summary>
        public DROPIMAGETYPE type;

        /// <summary>
        /// Zero terminated message.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szMessage;

        /// <summary>
        /// Zero terminated insert.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szInsert;

        /// <summary>
        /// Gives the type followed by the quoted message and insert, for example the type name then
        /// 'Copy to %1' 'Documents'.
        /// </summary>
        public override string ToString() => type + " '" + szMessage + "' '" + szInsert + "'";
    }
}
