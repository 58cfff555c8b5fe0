using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Defines the settings passed to the engine.
    /// </summary>
    internal sealed class EngineSettings : IEngineSettings
    {
        private readonly IDriveSettings _driveSettings;
        private readonly IFeatureFlags _featureFlags;

        /// <summary>
        /// Initialize a new instance of this class.
        /// </summary>
        /// <param name="driveSettings">Drive settings.</param>
        /// <param name="featureFlags">Feature flags.</param>
        public EngineSettings(IDriveSettings driveSettings,
            IFeatureFlags featureFlags)
        {
            Check.IsNotNull(driveSettings, nameof(driveSettings));
            Check.IsNotNull(featureFlags, nameof(featureFlags));

            _driveSettings = driveSettings;
            _featureFlags = featureFlags;
        }

        /// <summary>
        /// The workspace location is converted through FileSystemPath to its string form for the
        /// engine.
        /// </summary>
        public string SyncRootPath => (string)(FileSystemPath)_driveSettings.WorkspaceLocation;

        public bool UseDriveLevelFileSystemWatcher => _featureFlags.UseDriveLevelFileSystemWatcher;
    }
}
