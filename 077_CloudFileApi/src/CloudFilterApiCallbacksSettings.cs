/*
 * Returns the transfer buffer size for cloud filter callbacks. It takes the value from the
 * CFApiTransferBufferSize feature flag when that flag is set and valid, and otherwise falls back
 * to the 16384-byte default.
 */
namespace CloudFileApi
{
    using Autodesk.Common.Logging;
    using Melvitia.Common.Contracts.Interfaces;

    internal class CloudFilterApiCallbacksSettings : ICloudFilterApiCallbacksSettings
    {
        private readonly IFeatureFlags _featureFlags;
        private readonly ILogger _logger;

        /// <summary>
        /// The default is in bytes and is itself a multiple of 4096 inside the allowed range. It is
        /// also exposed through CFApiTransferBufferSizeDefault.
        /// </summary>
        private const int _defaultCFApiTransferBufferSize = 16384;
        private const int _minBufferSize = 4096;
        private const int _maxBufferSize = 4194304; // 4 MB

        public CloudFilterApiCallbacksSettings(IFeatureFlags featureFlags, ILogger logger)
        {
            Autodesk.Extensions.Check.IsNotNull(featureFlags, nameof(featureFlags));
            Autodesk.Extensions.Check.IsNotNull(logger, nameof(logger));

            _featureFlags = featureFlags;
            _logger = logger.CreateContextLogger([nameof(CloudFilterApiCallbacksSettings)]);
        }

        /// <summary>
        /// An unset flag returns the default quietly, while a set but invalid value logs an error
        /// and also returns the default.
        /// </summary>
        public int GetCFApiTransferBufferSize()
        {
            if (!_featureFlags.CFApiTransferBufferSize.HasValue)
            {
                return _defaultCFApiTransferBufferSize;
            }

            // Validate
            int flagBufferSize = _featureFlags.CFApiTransferBufferSize.Value;
            bool isFlagBufferSize_MultipleOf_4096 = flagBufferSize % _minBufferSize == 0;
            bool isFlagBufferSize_MorE_4096_LessE_4194304 = flagBufferSize >= _minBufferSize && flagBufferSize <= _maxBufferSize;
            // A valid value is a multiple of 4096 between 4096 and 4194304 inclusive. For example,
            // 8192 passes, 10000 fails the multiple test, and 0 is a multiple of 4096 but fails
            // the range test.
            bool isValid = isFlagBufferSize_MultipleOf_4096 && isFlagBufferSize_MorE_4096_LessE_4194304;
            if (!isValid)
            {
                _logger.Log(LogType.Error, "Invalid CFApiTransferBufferSize feature flag value: {flagSize}.", flagBufferSize);
            }

            if (!isValid)
            {
                return _defaultCFApiTransferBufferSize;
            }

            return flagBufferSize;
        }

        internal static int CFApiTransferBufferSizeDefault => _defaultCFApiTransferBufferSize;
    }
}
