using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.RemoteFileSystem.L2FS;

namespace Melvitia.Applications.Tray.Implementations
{
    /// <summary>
    /// The Fusion drive served by L2FS. Native Fusion documents have no extension in the cloud and get
    /// one locally after their mime type; composite designs get ".viewable". The drive can't lock,
    /// process viewables or check naming standards (L2FS has none of these), and takes uploads at a
    /// subscription root.
    /// </summary>
    internal sealed class FusionRemoteFileSystemSettings : IRemoteFileSystemSettings
    {
        private const string CompositeDesignExtension = ".viewable";

        private static readonly Dictionary<string, string> NativeExtensionsByMimeType = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "application/vnd.autodesk.fusion360", ".FusionDesign" },
            { "application/vnd.autodesk.fusiondoc", ".FusionDrawing" },
            { "application/vnd.autodesk.fusiondrawingtemplate", ".FusionDrawingTemplate" },
            { "application/vnd.autodesk.fusionbrd", ".ElectronicsBoard" },
            { "application/vnd.autodesk.fusionsch", ".ElectronicsSchematic" },
            { "application/vnd.autodesk.fusionprj", ".ElectronicsDesign" },
        };

        public FusionRemoteFileSystemSettings()
        {
            // The drive's icon lies beside the program, as the Forma drive's does.
            IconPath = new FilePath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AutodeskFusionIcon.ico"));
        }

        public bool IsEnabled => true;
        public string RemoteFileSystemType => "Autodesk.DataSourceType.Fusion";
        public Guid DataSourceId { get; } = new Guid("227BE7AD-2CCE-48D4-9A63-4C842B4C3582");
        public string ImmutableUniqueId => "Autodesk Fusion";
        public string DisplayName => Resources.DriveBannerTextAutodeskFusion;
        public string ShortDisplayName => "Fusion";
        public FileSystemName FolderName { get; } = new FileSystemName("Fusion");
        public FilePath IconPath { get; }
        public FilePath HubIconPath => IconPath;
        public FilePath ProjectIconPath => IconPath;
        public bool IsHubSupportViewOnline => true;
        public bool SupportsISONamingStandard => false;
        public bool SupportsOnDemandFileViewableProcessing => false;
        public bool CanUploadToSubscriptionRoot => true;
        public string HubSourceFilterValue => "fusion";
        public string AnalyticsId => "Fusion";

        public string? AppTestEnvironment() => null;

        public bool IsFileWithCustomizedExtension(string fileName)
        {
            var extension = Path.GetExtension(fileName);
            return CompositeDesignExtension.Equals(extension, StringComparison.OrdinalIgnoreCase)
                || NativeExtensionsByMimeType.Values.Contains(extension, StringComparer.OrdinalIgnoreCase);
        }

        public string GenerateNewNameBasedOnMimeType(string name, string mimeType, bool isCompositeDesign)
        {
            if (isCompositeDesign)
            {
                return name + CompositeDesignExtension;
            }

            return NativeExtensionsByMimeType.TryGetValue(mimeType, out var extension) ? name + extension : name;
        }

        /// <summary>The item's page is taken to lie under its project's page, by the item's id.</summary>
        public Uri ConstructItemWebUri(string projectWebUrl, string itemId)
            => new Uri(projectWebUrl.TrimEnd('/') + "/" + Uri.EscapeDataString(itemId));
    }
}
