using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Implementation of IEngineCallbackSettings.
    /// </summary>
    internal class EngineCallbackSettings : IEngineCallbackSettings
    {
        /// <summary>
        /// A 64 KiB pipe buffer is used whenever the feature flag gives no usable size.
        /// </summary>
        private const int _defaultDownloadPipeSize = 65536; // OS Defaults 65536 and 1048576, the lower the safer.

        private readonly IFeatureFlags _featureFlags;

        /// <summary>
        /// Initialize a new instance of this class.
        /// </summary>
        /// <param name="featureFlags">Feature flags.</param>
        public EngineCallbackSettings(IFeatureFlags featureFlags)
        {
            Check.IsNotNull(featureFlags, nameof(featureFlags));

            _featureFlags = featureFlags;
        }

        public bool ClearInSyncOnFileModify => _featureFlags.ClearInSyncOnFileModify;

        /// <summary>
        /// Returns the flag value when it is set and positive; a missing, zero or negative value
        /// falls back to the default, so callers always get a size above zero.
        /// </summary>
        public int GetDownloadPipeSize()
        {
            if (!_featureFlags.DownloadPipeSize.HasValue)
            {
                return _defaultDownloadPipeSize;
            }

            var value = _featureFlags.DownloadPipeSize.Value;
            if (value <= 0)
            {
                return _defaultDownloadPipeSize;
            }

            return value;
        }

        /// <summary>
        /// Expose the default download pipe size value for unit test purposes.
        /// </summary>
        internal static int DownloadPipeSizeDefault => _defaultDownloadPipeSize;
    }
}
