using System.Collections.Generic;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IFeatureFlags
{
    int? S3ConfiguredUploadChunkSize { get; }

    int? S3ConfiguredDownloadChunkSize { get; }

    int? S3ConfiguredUploadTimeout { get; }

    int? S3ConfiguredDownloadTimeout { get; }

    int? S3ConfiguredRetries { get; }

    int? SyncApiHighPriorityPollingInterval { get; }

    int? SyncApiIdlePollingInterval { get; }

    int? SyncApiNonPriorityPollingInterval { get; }

    int? SyncApiProjectActivityPriorityThresholdMinutes { get; }

    bool EnableProjectSelectionWithSearch { get; }

    bool EnableProjectImportOnFirstStart { get; }

    bool DeleteConfirmation { get; }

    int? DeleteConfirmationFileThreshold { get; }

    int? ProjectSubscriptionLimit { get; }

    int? SyncApiPollingMaxHighPriority { get; }

    int? JobParallelism { get; }

    int? AddInProcessStartupTimeoutInSeconds { get; }

    int? AddInProcessStartRetryCount { get; }

    IReadOnlyDictionary<string, IEnumerable<string>> ImplicitLockingRules { get; }

    bool UseScanning { get; }

    bool ISONamingStandardEnabled { get; }

    int? HydrationManagerWorkerCount { get; }

    bool SkipScansFromDcActivity { get; }

    bool DragDropCommandsEnabled { get; }

    bool AllowSyncRootReregistration { get; }

    int? DownloadPipeSize { get; }

    int? CFApiTransferBufferSize { get; }

    int? SignedUrlExpiryBufferSeconds { get; }

    bool ShowHomeScreenOnJobFailure { get; }

    bool JalvirexEnableXrefDumper { get; }

    bool DebugOnlyUseTcpBindingForDcApiForUpdatingProxies { get; }

    bool ViewDownload { get; }

    int? ScanningBulkChangesMigrateThreshold { get; }

    bool UseDriveLevelFileSystemWatcher { get; }

    int? AggressiveCheckForDuplicateNamesLevel { get; }

    bool UseRollingLogs { get; }

    int? RollingLogsFileSizeLimitMegabytes { get; }

    int? RollingLogsFileCountLimit { get; }

    bool ImplicitLockPersistence { get; }

    bool InventorImplicitLocking { get; }

    bool ClearInSyncOnFileModify { get; }

    int? PermissionsSyncIntervalSeconds { get; }

    bool UseUdaDetailsPanel { get; }

    bool NamingStandardV2 { get; }

    bool EnableActivityServiceLogging { get; }

    bool BypassIdsdkShutdown { get; }

    bool ExpandEnvironmentVariablesInFileSystemPaths { get; }

    bool UploadWizardVersion2 { get; }

    enum FeatureFlag
    {
        AskBeforeFileDelete,
        AskBeforeFolderDelete,
        OpenOnOriginal,
        SaveOnOriginal,
        UseSoc2Staging,
        Foo,
    }
}
