using System;
using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts.Notifications
{
    /// <summary>Something happened to one file of a drive.</summary>
    public class FileSystemItemEventArgs : EventArgs
    {
        public FileSystemItemEventArgs(FilePath path)
        {
            Path = path;
        }

        public FilePath Path { get; }
    }
}
