/*
 * Resolves each feature flag from up to three sources in a fixed order: a registry value (only for
 * the two delete-confirmation flags), then a configuration override, then the wrapped flags
 * object, which is read by reflection. Every property passes its own name down through the helpers
 * via CallerMemberName. That name is the key for the override lookups and is also the property
 * name fetched from the wrapped object's runtime type. Nullable integer flags fall through to the
 * wrapped object only when no override exists, while the two dictionary flags skip overrides
 * entirely. Scanning is also gated by an administrator setting that can force it off.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// Used to conveniently access feature flags
    /// </summary>
    internal sealed class FeatureFlagsManager : IFeatureFlags
    {
        #region Members

        /// <summary>
        /// Wrapped flags object whose values are read through reflection on its runtime type, not
        /// through interface members.
        /// </summary>
        private readonly IFeatureFlags _lauchdarklyFlags;
        private readonly IOverrideFeatureFlags _overrideConfigurationFeatureFlags;
        /// <summary>
        /// Runtime type captured once in the constructor, so each flag read only needs a property
        /// lookup by name.
        /// </summary>
        private readonly Type _launchDarklyFlagsType;
        /// <summary>
        /// Applied only to an override value of JobParallelism; a value coming from the wrapped
        /// object is returned unchanged.
        /// </summary>
        private readonly Func<int, int> _jobParallelismSanitizationFunc = FeatureFlagSanitizationUtils.EnforceMaximumValueFunc(4);

        #endregion

        #region Constructor

        public FeatureFlagsManager(IFeatureFlags launchDarklyFeatureFlags, IOverrideFeatureFlags overrideConfigurationFeatureFlags)
        {
            Check.IsNotNull(launchDarklyFeatureFlags, nameof(launchDarklyFeatureFlags));
            Check.IsNotNull(overrideConfigurationFeatureFlags, nameof(overrideConfigurationFeatureFlags));

            _overrideConfigurationFeatureFlags = overrideConfigurationFeatureFlags;
            _lauchdarklyFlags = launchDarklyFeatureFlags;
            _launchDarklyFlagsType = launchDarklyFeatureFlags.GetType();
        }

        #endregion

        #region IFeatureFlags

        /// <summary>
        /// Each property's own name is the flag key. Renaming a property changes the key looked up
        /// in the overrides and the property read from the wrapped object, so the wrapped object's
        /// type must have a public property with the same name.
        /// </summary>
        public int? S3ConfiguredUploadChunkSize => GetFeatureFlagNullable<int>();
        public int? S3ConfiguredDownloadChunkSize => GetFeatureFlagNullable<int>();
        public int? S3ConfiguredUploadTimeout => GetFeatureFlagNullable<int>();
        public int? S3ConfiguredDownloadTimeout => GetFeatureFlagNullable<int>();
        public int? S3ConfiguredRetries => GetFeatureFlagNullable<int>();
        public int? SyncApiHighPriorityPollingInterval => GetFeatureFlagNullable<int>();
        public int? SyncApiIdlePollingInterval => GetFeatureFlagNullable<int>();
        public int? SyncApiNonPriorityPollingInterval => GetFeatureFlagNullable<int>();
        public int? SyncApiProjectActivityPriorityThresholdMinutes => GetFeatureFlagNullable<int>();
        public bool EnableProjectSelectionWithSearch => GetFeatureFlag();
        public bool EnableProjectImportOnFirstStart => GetFeatureFlag();
        /// <summary>
        /// Dictionary flags bypass the override configuration and come straight from the wrapped
        /// object.
        /// </summary>
        public IReadOnlyDictionary<string, IEnumerable<string>> ExcludedFileExtensionsLists => GetLaunchDarklyFlag<IReadOnlyDictionary<string, IEnumerable<string>>>();
        public bool DeleteConfirmation
        {
            get
            {
                // A registry value takes precedence over both the configuration override and the
                // wrapped object; null means there is no registry value, and the usual two-step
                // lookup follows.
                bool? flagOverride = GetRegistryFeatureFlag<bool>();

                if (flagOverride == null)
                {
                    return GetFeatureFlag();
                }

                return flagOverride.GetValueOrDefault();
            }
        }

        public int? DeleteConfirmationFileThreshold
        {
            get
            {
                // Same three-level order as DeleteConfirmation, but when no level supplies a value
                // the result can be null instead of false.
                int? flagOverride = GetRegistryFeatureFlag<int>();

                if (flagOverride == null)
                {
                    return GetFeatureFlagNullable<int>();
                }

                return flagOverride;
            }
        }

        public int? ProjectSubscriptionLimit => GetFeatureFlagNullable<int>();
        public int? SyncApiPollingMaxHighPriority => GetFeatureFlagNullable<int>();
        /// <summary>
        /// T is inferred as int from the function, and the flag name still comes from
        /// CallerMemberName because name is the second parameter.
        /// </summary>
        public int? JobParallelism => GetFeatureFlagNullable(_jobParallelismSanitizationFunc);
        public int? AddInProcessStartupTimeoutInSeconds => GetFeatureFlagNullable<int>();
        public int? AddInProcessStartRetryCount => GetFeatureFlagNullable<int>();
        public bool TrackAnalyticsToAdp => GetFeatureFlag();
        public bool ShellContextMenus => GetFeatureFlag();

        public IReadOnlyDictionary<string, IEnumerable<string>> ImplicitLockingRules => GetLaunchDarklyFlag<IReadOnlyDictionary<string, IEnumerable<string>>>();

        public bool UseScanning => UseScanningFlagHelper();
        public bool ISONamingStandardEnabled => GetFeatureFlag();
        public int? HydrationManagerWorkerCount { get => GetFeatureFlagNullable<int>(); }
        public bool EnableAlternateDataStreamStartupTest => GetFeatureFlag();
        public bool SkipScansFromDcActivity => GetFeatureFlag();
        public bool DragDropCommandsEnabled => GetFeatureFlag();
        public bool BypassIdsdkShutdown => GetFeatureFlag();
        public bool ExpandEnvironmentVariablesInFileSystemPaths => GetFeatureFlag();
        public bool UploadWizardVersion2 => GetFeatureFlag();
        public bool AllowSyncRootReregistration => GetFeatureFlag();
        public int? DownloadPipeSize => GetFeatureFlagNullable<int>();
        public int? CFApiTransferBufferSize => GetFeatureFlagNullable<int>();
        public int? SignedUrlExpiryBufferSeconds => GetFeatureFlagNullable<int>();
        public bool EnableMcp => GetFeatureFlag();
        public bool ShowHomeScreenOnJobFailure => GetFeatureFlag();
        public bool IExplorerCommandContextMenus => GetFeatureFlag();
        public bool JalvirexEnableXrefDumper => GetFeatureFlag();
        public bool DebugOnlyUseTcpBindingForDcApiForUpdatingProxies => GetFeatureFlag();
        public bool ViewDownload => GetFeatureFlag();
        public bool EnablePublicApi => GetFeatureFlag();
        public bool L2FSDocs => GetFeatureFlag();

        public int? ScanningBulkChangesMigrateThreshold => GetFeatureFlagNullable<int>();
        public bool UseDriveLevelFileSystemWatcher => GetFeatureFlag();
        public int? AggressiveCheckForDuplicateNamesLevel => GetFeatureFlagNullable<int>();
        public bool UseRollingLogs => GetFeatureFlag();
        public int? RollingLogsFileSizeLimitMegabytes => GetFeatureFlagNullable<int>();
        public int? RollingLogsFileCountLimit => GetFeatureFlagNullable<int>();
        public bool ImplicitLockPersistence => GetFeatureFlag();
        public bool InventorImplicitLocking => GetFeatureFlag();
        public bool ClearInSyncOnFileModify => GetFeatureFlag();
        public bool ActivityLog => GetFeatureFlag();
        public int? ActivityLogRetentionDays => GetFeatureFlagNullable<int>();
        public int? ActivityLogMaxSizeMb => GetFeatureFlagNullable<int>();
        public int? PermissionsSyncIntervalSeconds => GetFeatureFlagNullable<int>();
        public bool UseUdaDetailsPanel => GetFeatureFlag();
        public bool NamingStandardV2 => GetFeatureFlag();
        public bool EnableActivityServiceLogging => GetFeatureFlag();

        #endregion

        #region Helpers

        /// <summary>
        /// The caller's name is forwarded explicitly; otherwise the inner CallerMemberName would
        /// supply "GetFeatureFlag", which is not a flag.
        /// </summary>
        private bool GetFeatureFlag([CallerMemberName] string name = "")
        {
            return GetFeatureFlag<bool>(name);
        }
        private T GetFeatureFlag<T>([CallerMemberName] string name = "") where T : struct
        {
            // An override wins whenever it has a value; for example, an override of false beats a
            // wrapped value of true.
            T? overrideFlag = GetOverrideFeatureFlag<T>(name);
            if (!overrideFlag.HasValue)
            {
                return GetLaunchDarklyFlag<T>(name);
            }

            return overrideFlag.GetValueOrDefault();
        }

        private bool UseScanningFlagHelper()
        {
            // The Enterprise Administrator setting to disable scanning overrides the feature flag
            bool value = ConfigurationSettings.Instance.AdministratorSettings.DisableScanning;
            if (value)
            {
                return false;
            }

            // The name is passed explicitly because CallerMemberName here would supply
            // UseScanningFlagHelper, which has no matching flag.
            return this.GetFeatureFlag(nameof(UseScanning));
        }

        /// <summary>
        /// Sanitization runs only on an override value; with no override, the wrapped object's
        /// nullable value is returned as is, and that value can be null.
        /// </summary>
        private T? GetFeatureFlagNullable<T>(Func<T, T> overrideSanitationFunc = null, [CallerMemberName] string name = "") where T : struct
        {
            T? overrideFlag = GetOverrideFeatureFlag<T>(name);
            if (overrideFlag.HasValue && overrideSanitationFunc != null)
            {
                overrideFlag = overrideSanitationFunc(overrideFlag.Value);
            }

            return overrideFlag ?? GetLaunchDarklyFlag<T?>(name);
        }

        private T GetLaunchDarklyFlag<T>([CallerMemberName] string name = "")
        {
            // Reachable only when a blank name is passed explicitly, since CallerMemberName
            // otherwise supplies the caller's name.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // The boxed property value is unboxed to T, so T must match the property's type
            // exactly; for example, the nullable flags need int? here, and a boxed int cannot be
            // cast to long.
            return (T)_launchDarklyFlagsType.GetProperty(name).GetValue(_lauchdarklyFlags);
        }

        private T? GetOverrideFeatureFlag<T>([CallerMemberName] string name = "") where T : struct
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Callers treat a null result as no override and fall back to the wrapped object.
            return _overrideConfigurationFeatureFlags.GetFeatureFlag<T>(name);
        }

        private T? GetRegistryFeatureFlag<T>([CallerMemberName] string name = "") where T : struct
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Separate registry lookup, used only by the two delete-confirmation properties.
            return _overrideConfigurationFeatureFlags.GetRegistryFeatureFlag<T>(name);
        }

        #endregion
    }
}
