using System;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    /// <summary>
    /// Implementation of <see cref="IGetProjectIdImplementation"/>
    /// </summary>
    internal sealed class GetProjectIdImplementation : IGetProjectIdImplementation
    {
        private readonly IProjectInfoCacheReader projectInfoCache;

        /// <nodoc />
        public GetProjectIdImplementation(IProjectInfoCacheReader projectInfoCache)
        {
            this.projectInfoCache = projectInfoCache ?? throw new ArgumentNullException(nameof(projectInfoCache));
        }

        /// <inheritdoc />
        /// <remarks>
        /// <para>
        /// The given identifier can either reference a Hub, a Project or an Item (File or Folder). If the identifier
        /// does not point to anything known to the RFS implementation, default(<see cref="ProjectId"/>) is returned.
        /// </para>
        /// <para>
        /// This implementation centralizes the logic to extract a project identifier from a given identifier of
        /// either a Hub, a Project or an Item.
        /// </para>
        /// </remarks>
        public ProjectId GetProjectIdForItem(IFileSystemId itemId)
        {
            Check.IsNotNull(itemId, nameof(itemId));

            var metadata = MetaData.Deserialize(itemId.MetaData);
            switch (metadata.Format)
            {
                case MetaDataFormat.Hub:
                case MetaDataFormat.Unspecified:
                    return new ProjectId(string.Empty);
            }

            // All other cases (File and Folder) can be handled by the project info cache.
            var projectInfo = this.projectInfoCache.Get(itemId);
            return projectInfo.ProjectId;
        }
    }
}
