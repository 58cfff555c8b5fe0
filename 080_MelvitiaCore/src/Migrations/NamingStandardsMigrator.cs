/*
 * Brings a subscription's cached folders up to date with the naming standards held on the remote
 * side. When naming standards are enabled and the remote system supports one and has one for the
 * subscription root, it fetches naming standards for every existing cached folder id and
 * inner-joins them with the cached folder properties. It writes the result into the property
 * cache, then updates the local state of each folder whose attributes changed, at that folder's
 * full local path. A performance log receives status, folder count, diff count and duration on
 * every path, and any failure is rethrown wrapped in MigrationFailedException.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Melvitia.Automation.Notifications;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Core.FileSystemProperties;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IWriteOnlyCustomPropertyManager = Melvitia.Common.Contracts.FileSystem.Common.IWriteOnlyCustomPropertyManager;

namespace Melvitia.Core.Migrations;

internal class NamingStandardsMigrator : ISubscriptionsMigrator
{
    /// <summary>
    /// SetMigrationStatus stores values under this key as the enum name string, so Completed is
    /// stored as "Completed".
    /// </summary>
    private const string migrationStatusKey = "NamingStandardsMigrationStatus";

    private readonly ILogger _logger;
    private readonly IRemoteFileSystemResolver _remoteFileSystemResolver;
    private readonly IWriteOnlyCustomPropertyManager _propertyManager;
    private readonly INamingStandardSettings _namingStandardSettings;
    private readonly IUserSettingsManager _userSettingsManager;
    private readonly string _rootFolderPath;

    public NamingStandardsMigrator(ILogger logger,
        IRemoteFileSystemResolver remoteFileSystemResolver,
        IWriteOnlyCustomPropertyManager propertyManager,
        INamingStandardSettings namingStandardSettings,
        ISyncManagerSettings settings,
        INamingStandardsMigrationConfiguration configuration,
        IUserSettingsManager userSettingsManager)
    {
        // A null logger makes the null-conditional yield null, which then throws.
        _logger = logger?.CreateContextLogger(Tags.Migration) ?? throw new ArgumentNullException(nameof(logger));
        _remoteFileSystemResolver = remoteFileSystemResolver ?? throw new ArgumentNullException(nameof(remoteFileSystemResolver));
        _propertyManager = propertyManager ?? throw new ArgumentNullException(nameof(propertyManager));
        _rootFolderPath = (string)(settings?.RootFolderPath ?? throw new ArgumentNullException(nameof(settings)));
        _namingStandardSettings = namingStandardSettings ?? throw new ArgumentNullException(nameof(namingStandardSettings));
        Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        _userSettingsManager = userSettingsManager ?? throw new ArgumentNullException(nameof(userSettingsManager));
    }

    public void SetMigrationStatus(MigrationStatus status)
    {
        _userSettingsManager.AddOrUpdate(migrationStatusKey, status.ToString());
    }

    public IMigrationConfiguration Configuration { get; }
    /// <summary>
    /// This is the only gate checked before any work. When it is false, TryMigrateAsync returns
    /// before the performance log is created.
    /// </summary>
    public bool CanMigrate() => _namingStandardSettings.IsNamingStandardEnabled;

    public async Task TryMigrateAsync(ISubscriptionInfo subscriptionInfo)
    {
        if (!CanMigrate())
        {
            return;
        }

        var subscription = subscriptionInfo.Subscription;
        var propertyCache = subscriptionInfo.PropertyCache;

        var remoteFileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(subscription.DriveType);
        // The log is created before the try block, so the finally block can attach properties to
        // it before it is disposed at method exit.
        using var performanceLog = _logger.CreatePerformanceLog(LogType.Info,
                        null,
                        null,
                        "Migrate subscription : '{0}' for ISO Naming Standards", subscription.SubscriptionName);
        var customPerfProperties = new List<KeyValuePair<string, string>>();
        var stopWatch = Stopwatch.StartNew();
        try
        {
            // Returning inside the try still runs the finally block, so a skipped run records
            // Status "Skipped" plus Duration.
            if (!await ShouldMigrateAsync(remoteFileSystem, subscription))
            {
                customPerfProperties.Add(new KeyValuePair<string, string>("Status", "Skipped"));
                return;
            }

            // The list is materialized once, so the count, the Any check, the id projection and
            // the join do not re-read the cache.
            var folders = propertyCache.GetExistingFolders().ToList();
            customPerfProperties.Add(new KeyValuePair<string, string>("FolderCount", folders.Count.ToString()));

            // With no folders there is no remote call, and the run records FolderCount 0 and
            // Status "Success".
            if (folders.Any())
            {
                var remoteFolders = await GetRemoteNamingStandardsAsync(subscription, remoteFileSystem, folders);

                var remoteFolderProperties = 
                    CreateRemoteFolderProperties(folders, remoteFolders);

                if (HasAttributesChanged(
                        propertyCache.SetFolderProperties(remoteFolderProperties, r => r),
                        out var changes))
                {
                    // changes is a lazy filter, so Count and the later enumeration each re-run it.
                    // Diff Count includes only entries whose HasAttributesChanged is true.
                    customPerfProperties.Add(
                        new KeyValuePair<string, string>("Diff Count", changes.Count().ToString()));
                    //update local State
                    await UpdateLocalFolderStatesAsync(subscriptionInfo, changes);
                }
            }

            customPerfProperties.Add(new KeyValuePair<string, string>("Status", "Success"));
        }
        catch (Exception ex)
        {
            // Any exception, including one from ShouldMigrateAsync or Enum.Parse, records "Failed"
            // and is rethrown with the original exception as its inner exception.
            customPerfProperties.Add(new KeyValuePair<string, string>("Status", "Failed"));
            throw new MigrationFailedException(string.Format("Naming Standards Migration failed for subscription {0}", subscription.SubscriptionName), ex);
        }
        finally
        {
            stopWatch.Stop();
            customPerfProperties.Add(new KeyValuePair<string, string>("Duration", stopWatch.Elapsed.ToString()));
            // Properties are attached on success, skip and failure alike, with Duration added
            // last.
            performanceLog.AddCustomProperties(customPerfProperties);
        }
    }

    /// <summary>
    /// The &amp;&amp; short-circuits, so HasNamingStandardAsync is called only when the remote
    /// system supports ISO naming standards.
    /// </summary>
    private static async Task<bool> ShouldMigrateAsync(IRemoteFileSystem remoteFileSystem,
                                                       ISubscription subscription) =>
        remoteFileSystem.SupportsISONamingStandard &&
        await remoteFileSystem.HasNamingStandardAsync(subscription.FolderId);

    /// <summary>
    /// Every cached folder id is sent in one call along with FoldersBatchSize.
    /// CancellationToken.None means the fetch cannot be cancelled from here.
    /// </summary>
    private async Task<IDictionary<string, IFolderNamingStandard>> GetRemoteNamingStandardsAsync(ISubscription subscription,
                                                                                              IRemoteFileSystem remoteFileSystem,
                                                                                              List<Core.FileSystemProperties.FileSystemPropertiesModel> folders) =>
        await remoteFileSystem.GetNamingStandardsAsync(
            new Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext(),
            subscription.FolderId,
            folders.Select(s => s.UniqueId),
            _namingStandardSettings.FoldersBatchSize,
            CancellationToken.None)
                .ConfigureAwait(false);

    /// <summary>
    /// The inner join on UniqueId drops local folders missing from the remote result and ignores
    /// remote keys with no local folder. For example, local A, B and C with remote A and C yields
    /// two entries.
    /// </summary>
    private static IEnumerable<RemoteFolderProperties> CreateRemoteFolderProperties(List<FileSystemPropertiesModel> folders,
        IDictionary<string, IFolderNamingStandard> remoteFolders) =>
        folders
            .Join(remoteFolders,
                f => f.UniqueId,
                r => r.Key,
                (f, r) =>
                {
                    // The local attribute enum is converted by its name, so Enum.Parse throws
                    // ArgumentException if that name does not exist in RemoteFileCapabilities.
                    var remoteCapabilities = (RemoteFileCapabilities)Enum.Parse(
                        typeof(RemoteFileCapabilities),
                        f.Attributes.ToString());
                    return new RemoteFolderProperties(
                        new FileSystemId(
                            new SyncObjectId(f.UniqueId),
                            f.MetaData),
                        remoteCapabilities,
                        new FolderNamingStandard(r.Value.NamingStandards),
                        f.Properties);
                });

    private static bool HasAttributesChanged(
        IReadOnlyDictionary<FileSystemId, FolderAttributesChangedResult> attributesChangedResult,
        out IEnumerable<KeyValuePair<FileSystemId, FolderAttributesChangedResult>> changes)
    {
        changes = attributesChangedResult
                    .Where(r => r.Value.HasAttributesChanged);
        return changes.Any();
    }

    private async Task UpdateLocalFolderStatesAsync(
        ISubscriptionInfo subscriptionInfo,
        IEnumerable<KeyValuePair<FileSystemId, FolderAttributesChangedResult>> changes)
    {
        var syncStoreAccess = subscriptionInfo.SyncStoreAccess;
        var folderNamingStandards = GetFolderNamingStandardsForChanges(
            syncStoreAccess, changes);
        foreach (var record in folderNamingStandards)
        {
            // Folders are updated one at a time in sequence, each with a single-element attribute
            // array holding its current naming standard.
            await _propertyManager.UpdateFolderLocalStateAsync(record.FilePath,
                new IItemAttribute[] { record.FolderNamingStandard });
        }
    }

    private sealed record FolderNamingStandards(FilePath FilePath, IFolderNamingStandard FolderNamingStandard);

    private List<FolderNamingStandards> GetFolderNamingStandardsForChanges(ISyncStoreAccess syncStoreAccess, IEnumerable<KeyValuePair<FileSystemId, FolderAttributesChangedResult>> changes)
    {
        // Paths for all changed ids are looked up in one call rather than one call per folder.
        var fileSystemPaths = syncStoreAccess.FindRelativePathsById(changes.Select(x => x.Key).ToList());
        var folderNamingStandards = new List<FolderNamingStandards>();

        foreach (var change in changes)
        {
            // Ids with no path, or with a null path, are skipped silently, so fewer folders may be
            // updated than Diff Count shows.
            if (fileSystemPaths.TryGetValue(change.Key, out var relativePath) && relativePath is not null)
            {
                var filePath = new FilePath(GetFolderPath(syncStoreAccess, relativePath));
                folderNamingStandards.Add(
                    new FolderNamingStandards(
                        filePath,
                        change.Value.NamingStandardResult.Current));
            }
        }
        return folderNamingStandards;
    }

    private string GetFolderPath(ISyncStoreAccess syncStoreAccess, RelativePath repositoryPath)
    {
        // The full path is root, then subscription path, then relative path. For example,
        // "C:\Root", "Proj" and "A\B" give "C:\Root\Proj\A\B".
        return System.IO.Path.Combine(_rootFolderPath, ((IRelativePath)syncStoreAccess.SubscriptionPath).Value, (string)repositoryPath);
    }
}
