using System;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;

namespace CloudFileApi
{
    /// <summary>Compares a file's last write time on disk with the time the sync trees track for it.</summary>
    public interface ITrackedTimestampComparer
    {
        TrackedTimestampMatchResult Compare(FileSystemPath path, DateTime diskLastWriteUtc, IFileSystemId expectedId);
    }
}
