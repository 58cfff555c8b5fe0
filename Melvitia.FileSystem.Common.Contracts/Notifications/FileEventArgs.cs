using System;
using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts.Notifications
{
    /// <summary>A file of a drive changed; Size is its size in bytes where the sender knows it, otherwise 0.</summary>
    public class FileEventArgs : EventArgs
    {
        public FileEventArgs(FilePath path, long size)
        {
            Path = path;
            Size = size;
        }

        public FilePath Path { get; }

        public long Size { get; }
    }
}
