using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.Currency;
using IFileSystemObjectExtendedInformation = Melvitia.FileSystem.Common.Contracts.IFileSystemObjectExtendedInformation;

namespace Melvitia.VirtualFileSystem.Contracts
{
    /// <summary>The queries of a mounted drive.</summary>
    public interface IReadOnlyMountedDrive
    {
        IDriveSettings Settings { get; }

        IDictionary<FileSystemPath, IFileSystemObjectInformation> GetFileSystemInfos(IEnumerable<FileSystemPath> paths);

        IFileSystemObjectInformation GetLocalFileSystemInfo(IFileSystemPath path);

        IDictionary<FileSystemPath, IFileSystemObjectExtendedInformation> GetFileSystemExtendedInfos(IEnumerable<FileSystemPath> paths);

        /// <summary>The requested properties of the items at the paths, with their shown values.</summary>
        IEnumerable<PropertyValue> GetProperties(IEnumerable<FileSystemPath> paths, IEnumerable<string> propertyDefinitionIds);

        IEnumerable<IFileSystemObjectExtendedInformation> GetChildren(FolderPath path, bool containersOnly);

        IEnumerable<IFileSystemItemStatus> GetSyncStatuses(IEnumerable<FileSystemPath> paths);

        FilePath GetInventorProjectFromWorkspacePaths(FilePath path);

        Task<IReadOnlyDictionary<string, IFileSystemObjectInformation>> GetItemsByPermanentIdsAsync(IEnumerable<string> ids, CancellationToken ct);

        IReadOnlyDictionary<FileSystemPath, string> GetPermanentIdsForItems(IEnumerable<FileSystemPath> items);

        IFileSystemObjectInformation GetItemByServerId(string serverId);

        Task<IFileSystemObjectInformation> GetItemFromDataAsync(string data, CancellationToken cancellationToken);

        Task<IEnumerable<IReferencedItemInfoResult>> GetReferencedItemsAsync(FilePath filePath, CancellationToken ct);

        IEnumerable<TranslationResult> TranslateItems(IEnumerable<TranslationItem> items);

        Task<byte[]> GetThumbnailAsync(FileSystemPath fileOrFolderPath, int size, CancellationToken cancellationToken);

        bool HasExistingData();

        IEnumerable<FileSystemName> GetExpectedItemsUnderRoot();

        bool IsPathValidUnderRoot(FileSystemPath path);

        bool IsValidLocationToAddFiles(FolderPath folderPath);

        string GetAppHandlerUri(FileSystemPath fullFilePath);
    }
}
