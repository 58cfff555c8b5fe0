using System;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.RemoteFileSystem.L2FS
{
    /// <summary>
    /// The settings of one drive type served by L2FS: how the drive presents itself and how items are
    /// named and shown on the web.
    /// </summary>
    public interface IRemoteFileSystemSettings
    {
        bool IsEnabled { get; }

        string RemoteFileSystemType { get; }

        Guid DataSourceId { get; }

        string ImmutableUniqueId { get; }

        string DisplayName { get; }

        string ShortDisplayName { get; }

        FileSystemName FolderName { get; }

        FilePath IconPath { get; }

        FilePath HubIconPath { get; }

        FilePath ProjectIconPath { get; }

        bool IsHubSupportViewOnline { get; }

        bool SupportsISONamingStandard { get; }

        bool SupportsOnDemandFileViewableProcessing { get; }

        bool CanUploadToSubscriptionRoot { get; }

        /// <summary>The hub source the common workspace lists are filtered by.</summary>
        string HubSourceFilterValue { get; }

        /// <summary>The name of the drive type in request ids and analytics.</summary>
        string AnalyticsId { get; }

        /// <summary>The test environment to ask the common workspace service for, or null.</summary>
        string? AppTestEnvironment();

        bool IsFileWithCustomizedExtension(string fileName);

        string GenerateNewNameBasedOnMimeType(string name, string mimeType, bool isCompositeDesign);

        Uri ConstructItemWebUri(string projectWebUrl, string itemId);
    }
}
