/*
 * Combines a root folder and an optional subscription id with project metadata, and reads the
 * remaining values directly from that metadata.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.RemoteFileSystem.L2FS
{
    // Contains project info from various sources.
    internal class ProjectInfo : IProjectInfo
    {
        private readonly ProjectMetaData _metaData;

        public ProjectInfo(string projectRootFolder, ProjectMetaData metaData, string subscriptionUniqueId = null)
        {
            _metaData = metaData;
            ProjectRootFolder = projectRootFolder;
            // Without a subscription id, it falls back to the root folder, which makes
            // IsCwSubscription false.
            SubscriptionUniqueId = subscriptionUniqueId ?? projectRootFolder;

            ProjectId = new ProjectId(_metaData.ProjectId);
        }

        public string ProjectRootFolder { get; }

        public string SubscriptionUniqueId { get; }

        /// <summary>
        /// For example, a subscription id "A" and a root folder "a" compare equal when case is
        /// ignored, so the result is false.
        /// </summary>
        public bool IsCwSubscription => !string.Equals(SubscriptionUniqueId, ProjectRootFolder, StringComparison.OrdinalIgnoreCase);

        public ProjectId ProjectId { get; }

        public string ProjectWebUrl => _metaData.ProjectWebUrl;

        public string HubId => _metaData.HubId;

        public string CollectionId => _metaData.CollectionId;

        public string FileSystemId => _metaData.FileSystemId;
    }
}
