using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.FeatureFlags;
using System;
using System.Collections.Generic;
using static System.FormattableString;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// Implementation of IFeatureFlags using LaunchDarkly as the backing store.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Maintain the same casing as the interface they're implementing.")]
    internal sealed class LaunchDarklyFeatureFlags : IFeatureFlags, IDisposable
    {
        /// <summary>
        /// Owned by this instance: Dispose disposes it, so callers must not share a cache they
        /// expect to keep using afterwards.
        /// </summary>
        private readonly ILaunchDarklyFeatureFlagCache _cache;

        public LaunchDarklyFeatureFlags(ILaunchDarklyFeatureFlagCache cache)
        {
            Check.IsNotNull(cache, nameof(cache));
            _cache = cache;
        }

        /// <inheritdoc />
        public int? S3ConfiguredUploadChunkSize => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? S3ConfiguredDownloadChunkSize => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? S3ConfiguredUploadTimeout => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? S3ConfiguredDownloadTimeout => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? S3ConfiguredRetries => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? SyncApiHighPriorityPollingInterval => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? SyncApiNonPriorityPollingInterval => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? SyncApiIdlePollingInterval => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? SyncApiProjectActivityPriorityThresholdMinutes => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public bool EnableProjectSelectionWithSearch => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool EnableProjectImportOnFirstStart => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool DeleteConfirmation => GetCachedValueOrDefault();

        /// <inheritdoc />
        public int? DeleteConfirmationFileThreshold => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? ProjectSubscriptionLimit => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? SyncApiPollingMaxHighPriority => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? JobParallelism => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public IReadOnlyDictionary<string, IEnumerable<string>> ExcludedFileExtensionsLists => GetCachedDictionaryValue();

        /// <inheritdoc />
        public int? AddInProcessStartupTimeoutInSeconds => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? AddInProcessStartRetryCount => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public bool TrackAnalyticsToAdp => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool ShellContextMenus => GetCachedValueOrDefault();

        /// <inheritdoc />
        public IReadOnlyDictionary<string, IEnumerable<string>> ImplicitLockingRules => GetCachedDictionaryValue();
        /// <inheritdoc />
        public bool UseScanning => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool ISONamingStandardEnabled => GetCachedValueOrDefault();

        /// <inheritdoc />
        public int? HydrationManagerWorkerCount => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public bool EnableAlternateDataStreamStartupTest => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool SkipScansFromDcActivity => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool DragDropCommandsEnabled => GetCachedValueOrDefault();
        public bool BypassIdsdkShutdown => GetCachedValueOrDefault();
        public bool ExpandEnvironmentVariablesInFileSystemPaths => GetCachedValueOrDefault();
        public bool UploadWizardVersion2 => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool AllowSyncRootReregistration => GetCachedValueOrDefault();

        /// <inheritdoc />
        public int? DownloadPipeSize => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? CFApiTransferBufferSize => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? SignedUrlExpiryBufferSeconds => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public bool EnableMcp => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool ShowHomeScreenOnJobFailure => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool IExplorerCommandContextMenus => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool JalvirexEnableXrefDumper => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool DebugOnlyUseTcpBindingForDcApiForUpdatingProxies => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool ViewDownload => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool EnablePublicApi => GetCachedValueOrDefault();

        /// <inheritdoc/>
        public bool L2FSDocs => GetCachedValueOrDefault();

        /// <inheritdoc />
        public int? ScanningBulkChangesMigrateThreshold => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public bool UseDriveLevelFileSystemWatcher => GetCachedValueOrDefault();

        /// <inheritdoc />
        public int? AggressiveCheckForDuplicateNamesLevel => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public bool UseRollingLogs => GetCachedValueOrDefault();

        /// <inheritdoc />
        public int? RollingLogsFileSizeLimitMegabytes => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public int? RollingLogsFileCountLimit => GetCachedIntValueOrDefault();

        /// <inheritdoc />
        public bool ImplicitLockPersistence => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool InventorImplicitLocking => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool ClearInSyncOnFileModify => GetCachedValueOrDefault();

        /// <inheritdoc/>
        public bool ActivityLog => GetCachedValueOrDefault();

        /// <inheritdoc/>
        public int? ActivityLogRetentionDays => GetCachedIntValueOrDefault();

        /// <inheritdoc/>
        public int? ActivityLogMaxSizeMb => GetCachedIntValueOrDefault();

        /// <inheritdoc/>
        public int? PermissionsSyncIntervalSeconds => GetCachedIntValueOrDefault();

        /// <inheritdoc/>
        public bool UseUdaDetailsPanel => GetCachedValueOrDefault();

        /// <inheritdoc/>
        public bool NamingStandardV2 => GetCachedValueOrDefault();

        /// <inheritdoc />
        public bool EnableActivityServiceLogging => GetCachedValueOrDefault();

        /// <summary>
        /// Gets the feature flag value for a given feature flag property of <see cref="IReadOnlyDictionary{TKey, TValue}"/> type using a cache.
        /// <\br>
        /// If the cached value doesn't exist, then the default value would be returned.
        /// </summary>
        private IReadOnlyDictionary<string, IEnumerable<string>> GetCachedDictionaryValue(
            [System.Runtime.CompilerServices.CallerMemberName] string iFeatureFlagPropertyName = "")
        {
            // The caller's property name, filled in by CallerMemberName, is the lookup key for
            // both the flag and its default, so renaming a property silently changes which flag
            // and default it reads.
            var featureFlagKey = FeatureFlagUtils.GetLaunchDarklyFeatureFlagKey(iFeatureFlagPropertyName);
            var defaultValue = FeatureFlagDefaults.GetFeatureFlagDefault<IReadOnlyDictionary<string, IEnumerable<string>>>(iFeatureFlagPropertyName);
            // The default comes from FeatureFlagDefaults, not from the flag service, so a missing
            // or unreachable flag yields the local default rather than null.
            return _cache.GetJsonFlag(featureFlagKey, defaultValue);
        }

        /// <summary>
        /// Gets the feature flag value for a given feature flag property of <see cref="bool"/> type using a cache.
        /// <\br>
        /// If the cached value doesn't exist, then the default value would be returned.
        /// </summary>
        private bool GetCachedValueOrDefault(
            [System.Runtime.CompilerServices.CallerMemberName] string iFeatureFlagPropertyName = "")
        {
            // Same naming rule as the dictionary lookup: the property name drives both the flag
            // key and the default.
            var featureFlagKey = FeatureFlagUtils.GetLaunchDarklyFeatureFlagKey(iFeatureFlagPropertyName);
            var defaultValue = FeatureFlagDefaults.GetFeatureFlagDefault<bool>(iFeatureFlagPropertyName);
            // The default is passed into the cache, which decides when to fall back to it.
            return _cache.GetBoolFlag(featureFlagKey, defaultValue);
        }

        /// <summary>
        /// Gets the feature flag value for a given feature flag property of <see cref="int"/>? type using a cache.
        /// </summary>
        /// <returns>null if the cached value doesn't exist</returns>
        private int? GetCachedIntValue(
            [System.Runtime.CompilerServices.CallerMemberName] string iFeatureFlagPropertyName = "")
        {
            // No default is passed here, so null means the flag has no cached integer value;
            // callers that need a fallback go through GetCachedIntValueOrDefault.
            var featureFlagKey = FeatureFlagUtils.GetLaunchDarklyFeatureFlagKey(iFeatureFlagPropertyName);
            return _cache.GetIntFlag(featureFlagKey);
        }


        /// <summary>
        /// Gets the feature flag value for a given feature flag property of <see cref="int"/>? type using a cache.
        /// <\br>
        /// If the cached value doesn't exist, then the default value would be returned.
        /// <\br>
        /// Can be null.
        /// </summary>
        private int? GetCachedIntValueOrDefault(
            [System.Runtime.CompilerServices.CallerMemberName] string iFeatureFlagPropertyName = "")
        {
            var cachedValue = GetCachedIntValue(iFeatureFlagPropertyName);
            // Only null triggers the fallback; a cached zero is returned as is and does not fall
            // back to the default.
            if (cachedValue == null)
            {
                // The default itself is int?, so the result can still be null when no default is
                // registered for this property.
                return FeatureFlagDefaults.GetFeatureFlagDefault<int?>(iFeatureFlagPropertyName);
            }

            return cachedValue;
        }

        public void Dispose()
        {
            // Disposing twice also disposes the cache twice; the null check only guards a cache
            // that was never assigned.
            _cache?.Dispose();
        }
    }

}
