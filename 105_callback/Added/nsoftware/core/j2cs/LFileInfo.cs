using System;
using System.IO;

namespace nsoftware.core.j2cs
{
    /// <summary>
    /// A file or folder with a path longer than MAX_PATH, reached through the "\\?\" form on
    /// Windows; elsewhere the path is used as it is.
    /// </summary>
    internal class LFileInfo
    {
        private readonly string _path;

        public LFileInfo(string path)
        {
            FullName = Path.GetFullPath(path);
            _path = Environment.OSVersion.Platform == PlatformID.Win32NT && !FullName.StartsWith(@"\\?\", StringComparison.Ordinal)
                ? (FullName.StartsWith(@"\\", StringComparison.Ordinal) ? @"\\?\UNC\" + FullName.Substring(2) : @"\\?\" + FullName)
                : FullName;
        }

        public string FullName { get; }
        public string Name => Path.GetFileName(FullName);
        public bool Exists => File.Exists(_path) || Directory.Exists(_path);
        public long Length => new FileInfo(_path).Length;

        public FileAttributes Attributes
        {
            get => File.GetAttributes(_path);
            set => File.SetAttributes(_path, value);
        }

        public DateTime LastWriteTime
        {
            get => File.GetLastWriteTime(_path);
            set => File.SetLastWriteTime(_path, value);
        }

        public DateTime LastAccessTime
        {
            get => File.GetLastAccessTime(_path);
            set => File.SetLastAccessTime(_path, value);
        }

        public DateTime CreationTime
        {
            get => File.GetCreationTime(_path);
            set => File.SetCreationTime(_path, value);
        }

        public bool IsDirectory() => Directory.Exists(_path);
        public bool IsFile() => File.Exists(_path);
        public bool IsHide() => Exists && (Attributes & FileAttributes.Hidden) != 0;
        public bool IsReadOnly() => Exists && (Attributes & FileAttributes.ReadOnly) != 0;

        public void Delete()
        {
            if (IsDirectory())
            {
                Directory.Delete(_path);
            }
            else
            {
                File.Delete(_path);
            }
        }

        public bool MoveTo(string destination)
        {
            if (IsDirectory())
            {
                Directory.Move(_path, new LFileInfo(destination)._path);
            }
            else
            {
                File.Move(_path, new LFileInfo(destination)._path);
            }
            return true;
        }

        public void CreateDirectory() => Directory.CreateDirectory(_path);

        public string[] GetFileSystemEntries() => Directory.GetFileSystemEntries(_path);

        /// <summary>"r" opens for reading; any other mode opens (or creates) for reading and writing.</summary>
        public FileStream OpenFile(string mode)
        {
            if (mode == "r")
                return new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            return new FileStream(_path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
        }
    }
}
