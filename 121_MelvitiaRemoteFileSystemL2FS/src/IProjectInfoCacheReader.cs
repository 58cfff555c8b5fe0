using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>Looks up the project an item or id belongs to.</summary>
    internal interface IProjectInfoCacheReader
    {
        IProjectInfo Get(IFileSystemId fileSystemId);

        IProjectInfo GetByProjectId(ProjectId projectId);

        IProjectInfo GetByFileSystemId(string fileSystemId);

        /// <summary>The project of the root folder, or null when none is known.</summary>
        IProjectInfo FindByRootFolderUrn(string projectRootFolderUrn);
    }
}
