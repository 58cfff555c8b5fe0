using System.Collections.Generic;
using Autodesk.Common.IO;

namespace Melvitia.FileSystem.Common.Contracts
{
    public interface IWorkspaceGatheredFolder : IWorkspaceGatheredEntity
    {
        FolderPath FullPath { get; }

        ICollection<IWorkspaceGatheredEntity> Children { get; }

        SyncObjectId GetCloudUniqueId(IWorkspaceGatherer workspaceGatherer);

        string GetCloudMetaData(IWorkspaceGatherer workspaceGatherer);
    }
}
