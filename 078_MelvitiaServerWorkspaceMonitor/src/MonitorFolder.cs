/*
 * Describes a folder to watch, replacing a file path with its parent folder, and builds
 * MonitorPath, the string used for equality, by appending "*" when subfolders are included.
 */
using System.IO;
using System;
using Autodesk.Common.IO;
using Directory = System.IO.Directory;
using File = System.IO.File;

namespace Melvitia.Server.WorkspaceMonitor
{
    public class MonitorFolder
    {
        /// <summary>
        /// Decides from the path and the disk: a path with an extension counts as a file unless a
        /// directory of that name exists, and one without an extension counts as a file only if
        /// such a file exists. So a missing "C:\a\b.txt" counts as a file, and a missing "C:\a\b"
        /// does not.
        /// </summary>
        private static bool IsPathFile(string path)
        {
            if (System.IO.Path.HasExtension(path))
            {
                return !Directory.Exists(path);
            }

            return File.Exists(path);
        }

        public MonitorFolder(FolderPath path, bool recurse)
        {
            if (null == path)
            {
                throw new ArgumentNullException("path");
            }

            var thePath = path;
            if (IsPathFile(path.Value))
            {
                thePath = new FolderPath(System.IO.Path.GetDirectoryName((string)thePath));
            }
            this.Path = thePath;
            this.Recurse = recurse;
            this.MonitorPath = this.Path.Value + (this.Recurse ? "*" : String.Empty);
        }

        public FolderPath Path
        {
            get;
            private set;
        }

        public bool Recurse
        {
            get; 
            private set;
        }

        public string MonitorPath { get; set; }

        public override bool Equals(object obj)
        {
            var mf = obj as MonitorFolder;
            
            if (mf == null)
            {
                return false;
            }

            // Equality ignores case, as does GetHashCode.
            return mf.MonitorPath.Equals(this.MonitorPath, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(this.MonitorPath);
        }
    }
}
