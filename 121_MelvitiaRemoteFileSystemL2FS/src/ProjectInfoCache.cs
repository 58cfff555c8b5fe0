/*
 * Keeps project info in three thread-safe maps, keyed by root folder, by project id and by file
 * system id, and Set fills all three together. Readers can then reach the same instance through
 * any of these keys. The Get methods throw InvalidOperationException when a key is missing, while
 * FindByRootFolderUrn returns null. Get(IFileSystemId) parses the metadata JSON of the id and
 * looks up its project id, so it works only for project, folder or file metadata.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS
{
    internal class ProjectInfoCache : IProjectInfoCacheReader, IProjectInfoCacheWriter
    {
        /// <summary>
        /// The string keys compare without regard to case, while project ids use the equality of
        /// the ProjectId type.
        /// </summary>
        private readonly ConcurrentDictionary<string, IProjectInfo> _cacheByRootFolderUrn = new ConcurrentDictionary<string, IProjectInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<ProjectId, IProjectInfo> _cacheByProjectId = new ConcurrentDictionary<ProjectId, IProjectInfo>();
        private readonly ConcurrentDictionary<string, IProjectInfo> _cacheByFileSystemId = new ConcurrentDictionary<string, IProjectInfo>(StringComparer.OrdinalIgnoreCase);

        public IProjectInfo Set(string projectRootFolderUrn, IProjectInfo projectInfo)
        {
            // Setting a value under a key that already exists replaces the earlier entry.
            _cacheByProjectId[projectInfo.ProjectId] = projectInfo;
            _cacheByRootFolderUrn[projectRootFolderUrn] = projectInfo;
            // An item can be stored under two root folder keys: the one passed in, and its own
            // ProjectRootFolder when the two differ beyond case.
            if (!projectInfo.ProjectRootFolder.Equals(projectRootFolderUrn, StringComparison.OrdinalIgnoreCase))
            {
                _cacheByRootFolderUrn[projectInfo.ProjectRootFolder] = projectInfo;
            }
            _cacheByFileSystemId[projectInfo.FileSystemId] = projectInfo;
            return projectInfo;
        }

        public IProjectInfo Get(IFileSystemId fileSystemId)
        {
            var metaData = MetaData.Deserialize(fileSystemId.MetaData);
            return GetByProjectId(metaData.ExtractProjectId());
        }

        public IProjectInfo GetByRootFolderUrn(string projectRootFolderUrn)
        {
            if (_cacheByRootFolderUrn.TryGetValue(projectRootFolderUrn, out var value))
            {
                return value;
            }

            throw new InvalidOperationException("Project urn not found in cache");
        }

        public IProjectInfo GetByProjectId(ProjectId projectId)
        {
            if (_cacheByProjectId.TryGetValue(projectId, out var value))
            {
                return value;
            }

            throw new InvalidOperationException("Project Id not found in cache");
        }

        public IProjectInfo GetByFileSystemId(string fileSystemId)
        {
            if (_cacheByFileSystemId.TryGetValue(fileSystemId, out var value))
            {
                return value;
            }

            throw new InvalidOperationException("File System Id not found in cache");
        }

        public IProjectInfo FindByRootFolderUrn(string projectRootFolderUrn)
        {
            // On a miss, TryGetValue leaves value null, and that null is returned.
            _cacheByRootFolderUrn.TryGetValue(projectRootFolderUrn, out var value);
            return value;
        }
    }
}
