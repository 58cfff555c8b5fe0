using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>Reads the drive's folder on disk and the placeholder state of its items.</summary>
    public interface IWorkspaceGatherer
    {
        ILogger Logger { get; }

        FileSystemId GetPlaceholderIdentityForPath(string fullPath);

        (FileSystemId placeholderIdentity, bool modified, bool pinnedAndExcluded) GetPlaceholderInfoForPath(FilePath filePath);

        bool CreateOrReplacePlaceholder(string fullPath, FileSystemId id);

        void UntrackFilePlaceholdersFireAndForget(IEnumerable<FilePath> filePaths);

        Task ExcludePlaceholderAsync(FilePath filePath);

        bool MarkPlaceholderInSync(string fullPath);

        bool GetIsExcluded(FilePath filePath);

        IWorkspaceGatheredFile? TryGatherFile(FilePath filePath);

        IWorkspaceGatheredFolder? TryGatherFolder(FolderPath folderPath);

        ICollection<IWorkspaceGatheredEntity> ScanAndGatherEntities(FolderPath rootPath, CancellationToken? cancellationToken);
    }
}
