using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;

namespace CloudFileApi
{
    /// <summary>Compares a file's size on disk with the size the sync trees track for it.</summary>
    public interface ITrackedSizeComparer
    {
        TrackedSizeMatchResult Compare(FileSystemPath path, long diskSize, IFileSystemId expectedId);
    }
}
