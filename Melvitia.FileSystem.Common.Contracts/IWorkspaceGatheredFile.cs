using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts
{
    public interface IWorkspaceGatheredFile : IWorkspaceGatheredEntity
    {
        FilePath FullPath { get; }

        SyncObjectId GetCloudUniqueId(IWorkspaceGatherer workspaceGatherer);

        string GetCloudMetaData(IWorkspaceGatherer workspaceGatherer);

        long FileSize { get; }

        /// <summary>The scan found the file asked to be downloaded (pinned but not hydrated).</summary>
        bool RequestedDownload { get; }

        /// <summary>The scan found the file asked to be freed (unpinned but hydrated).</summary>
        bool RequestedDehydration { get; }

        bool GetIsExcluded(IWorkspaceGatherer workspaceGatherer);

        bool GetIsModified(IWorkspaceGatherer workspaceGatherer);
    }
}
