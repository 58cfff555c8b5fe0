using Autodesk.Common.IO;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IFileSystemItemStatusResolver
{
    IFileSystemItemStatus GetSyncStatus(FileSystemPath path);

    IFileSystemItemStatus TryGetSyncStatus(FileSystemPath path);
}
