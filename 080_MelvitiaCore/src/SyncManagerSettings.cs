/*
 * Supplies sync manager and remote file system settings. The drive type, root folder and search
 * feature flag are copied once at construction, while delta-transfer support is asked of the
 * operating system behaviors on every call.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core
{
    internal class SyncManagerSettings : ISyncManagerSettings, IRemoteFileSystemSettings
    {
        private readonly IOperatingSystemBehaviors _operatingSystemBehaviors;

        public SyncManagerSettings(IRemoteFileSystemSettings remoteSettings,
            IOperatingSystemBehaviors operatingSystemBehaviors, IValidatedFeatureFlags validatedFeatureFlags)
        {
            // All three dependencies go through Check.IsNotNull before any value is copied.
            Check.IsNotNull(remoteSettings, nameof(remoteSettings));
            Check.IsNotNull(operatingSystemBehaviors, nameof(operatingSystemBehaviors));
            Check.IsNotNull(validatedFeatureFlags, nameof(validatedFeatureFlags));

            _operatingSystemBehaviors = operatingSystemBehaviors;
            DriveType = remoteSettings.DriveType;
            RootFolderPath = remoteSettings.RootFolderPath;
            EnableProjectSelectionWithSearch = validatedFeatureFlags.EnableProjectSelectionWithSearch;
        }

        public string DriveType { get; }

        public FolderPath RootFolderPath { get; }

        public bool EnableProjectSelectionWithSearch { get; }

        /// <summary>
        /// Decided per file path and not cached, so the answer can differ between files.
        /// </summary>
        public bool SupportsDeltaTransfer(FilePath filePath)
        {
            return _operatingSystemBehaviors.SupportsHashUploadOptimization(filePath);
        }
    }
}
