using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Currency;

namespace Melvitia.RemoteFileSystem.Contracts;

/// <summary>
/// Makes the objects of a drive type's remote file system that the engine builds itself: the folders
/// on the way to a subscription and the results of reference lookups.
/// </summary>
public interface IRemoteFileSystemFactory
{
    IReferencedItemInfoResult CreateReferencedItemInfoResult(IReferencedRemoteFile referencedRemoteFile, RelativePath parentRelativePath, RelativePath relativePath, IFileSystemObjectInformation itemInfo);

    /// <summary>A folder that exists only as a path under the drive's root.</summary>
    IRemoteFolder CreateRemoteFolder(string? rootFolderPath, string parentFolderPath, string folderPath, string folderName);
}
