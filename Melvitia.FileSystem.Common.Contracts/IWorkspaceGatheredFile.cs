using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts
{
    public interface IWorkspaceGatheredFile : IWorkspaceGatheredEntity
    {
        FilePath FullPath { get; }

        SyncObjectId GetCloudUniqueId(IWorkspaceGatherer workspaceGatherer);

        string GetCloudMetaData(IWorkspaceGatherer workspaceGatherer);
    }
}
