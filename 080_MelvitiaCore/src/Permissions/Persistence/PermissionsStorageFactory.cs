/*
 * Builds one permission storage per drive type and store key, placing its database file under a
 * configurable parent folder. Instances are cached by resolved file path, so repeated requests
 * share one object. Deleting a store first drops and disposes the cached instance, then removes
 * the file. Disposing the factory disposes every cached instance.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.Utils;
using Melvitia.Core.Persistence;
using Melvitia.LiteDatabase;
using Microsoft.Extensions.Options;
using SyncEngine;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

// ReSharper disable once CheckNamespace
namespace Melvitia.Core.Permissions.Persistence;

/// <summary>
/// Configures <see cref="IPermissionsStorageFactory"/>.
/// </summary>
internal sealed class PermissionsStorageFactoryOptions
{
    /// <summary>
    /// Gets the parent folder for the store databases.
    /// </summary>
    public string ParentFolder { get; }

    public PermissionsStorageFactoryOptions() : this(null)
    {
    }

    public PermissionsStorageFactoryOptions(string parentFolder)
    {
        // Only null falls back to the per-user local application data folder; an empty string is
        // kept as given.
        ParentFolder = parentFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "ExampleSoft", "Desktop Connector", "Data");
    }
}

/// <summary>
/// Creates and caches <see cref="IPermissionsStorage"/> instances for the current user profile.
/// </summary>
internal sealed class PermissionsStorageFactory : IPermissionsStorageFactory, IDisposable
{
    /// <summary>
    /// Keyed by the full database path with ordinal comparison, so paths that differ only in case
    /// get separate instances.
    /// </summary>
    private readonly ConcurrentDictionary<string, IPermissionsStorage> _cache = new ConcurrentDictionary<string, IPermissionsStorage>(StringComparer.Ordinal);
    private readonly ILiteDatabaseFactory _databaseFactory;
    private readonly IFileSystem _fileSystem;
    private readonly ILogger _logger;
    private readonly PermissionsStorageFactoryOptions _options;
    private bool _disposed;

    public PermissionsStorageFactory(
        ILiteDatabaseFactory databaseFactory,
        IFileSystem fileSystem,
        IOptions<PermissionsStorageFactoryOptions> options,
        ILogger logger)
    {
        Check.IsNotNull(databaseFactory, nameof(databaseFactory));
        Check.IsNotNull(fileSystem, nameof(fileSystem));
        Check.IsNotNull(options, nameof(options));
        Check.IsNotNull(logger, nameof(logger));

        _databaseFactory = databaseFactory;
        _fileSystem = fileSystem;
        _logger = logger;
        _options = options.Value;
    }

    public IPermissionsStorage CreatePermissionsStorage(string driveType, string storeKey)
    {
        Check.IsNotNullOrWhitespace(driveType, nameof(driveType));
        Check.IsNotNullOrWhitespace(storeKey, nameof(storeKey));

        var path = GetDbLocation(driveType, storeKey);

        // Returns the existing instance when the path is already cached; otherwise the lambda
        // builds one for the path it receives as p.
        return _cache.GetOrAdd(path.Value, p => new PermissionsStorage(
            _databaseFactory,
            p,
            _fileSystem,
            _logger));
    }

    public void DeletePermissionsStorage(string driveType, string storeKey)
    {
        Check.IsNotNullOrWhitespace(driveType, nameof(driveType));
        Check.IsNotNullOrWhitespace(storeKey, nameof(storeKey));

        var path = GetDbLocation(driveType, storeKey);

        // Removed from the cache before the file is deleted, so a later CreatePermissionsStorage
        // builds a fresh storage rather than returning the one for the deleted file.
        RemoveAndDisposeCachedStorage(path.Value);

        // A missing file is not an error, and the cache entry has already been cleared.
        if (!_fileSystem.FileExists(path.Value))
        {
            return;
        }

        _fileSystem.FileDelete(path.Value);
    }

    public void Dispose()
    {
        // Repeated Dispose calls do nothing.
        if (_disposed)
        {
            return;
        }

        _disposed = true;

        // ConcurrentDictionary allows entries to be removed while it is being enumerated.
        foreach (var cached in _cache)
        {
            RemoveAndDisposeCachedStorage(cached.Key);
        }
    }

    private void RemoveAndDisposeCachedStorage(string dbPath)
    {
        // A storage that does not implement IDisposable is only dropped from the cache.
        if (_cache.TryRemove(dbPath, out var storage))
        {
            (storage as IDisposable)?.Dispose();
        }
    }

    private FilePath GetDbLocation(string driveType, string storeKey)
    {
        // The shared resolver derives the file location from the drive type and store key, with
        // the ".permissions.db" suffix.
        return SubscriptionStorePathResolver.GetStorePath(
            _options.ParentFolder,
            driveType,
            storeKey,
            ".permissions.db");
    }
}
