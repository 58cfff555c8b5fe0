using System;
using System.IO;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Currency
{
    /// <summary>
    /// An accessed file is a file that has been found to be loaded or saved during the file watching process.  AccessedFiles are used throughout
    /// the advanced file tracking search/match algorithms and have properties specific to it.  This model represents the current state of a file being
    /// saved or loaded and whether the file should be considered closed.   This takes the possibility of references into account and this model should represent
    /// the top-level file being referenced.  These AccessedFiles are then monitored by the ManageKeepLockedFileList and the file locking mechanisms that
    /// will write the local lock file.
    /// </summary>
    internal class AccessedFile
    {
        /// <summary>
        /// Name is the file-name part of the path; WindowHandle starts unbound as zero.
        /// </summary>
        public AccessedFile(FilePath fullPath, DateTime dt, FileAccessType accessType)
        {
            FullPath = fullPath;
            Name = Path.GetFileName(fullPath);
            Timestamp = dt;
            AccessType = accessType;
            WindowHandle = IntPtr.Zero;
        }

        /// <summary>
        /// This is the full filename and path to the file being accessed
        /// </summary>
        public FilePath FullPath { get; }

        /// <summary>
        /// This is the name of the file being accessed (including the extension)
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The timestamp is initially when the file was accessed.  The timestamp is updated later with the last write timestamp of the file as saved on disk.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// This is the file access type (Load, Save, ...)
        /// </summary>
        public FileAccessType AccessType { get; }

        /// <summary>
        /// This is the window handle of the file being processed
        /// </summary>
        public IntPtr WindowHandle { get; set; }

        /// <summary>
        /// Not read or written in this class.
        /// </summary>
        public int MatchingAttempts { get; set; }

        /// <summary>
        /// Two files are equal when their paths differ only in case.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is AccessedFile acf &&
                   FullPath.Value.Equals(acf.FullPath.Value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The hash uses the path value ignoring case, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(FullPath.Value);
        }
    }
}
