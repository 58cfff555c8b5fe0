using System;
using System.Collections.Generic;
using System.Linq;
using Vanara.PInvoke;
using Windows.Storage.Provider;
using IMelvitiaSyncRoot = Melvitia.Common.Contracts.Interfaces.IMelvitiaSyncRoot;

namespace Melvitia.Common.Windows;

/// <summary>
/// Connects the current user's sync roots of the product to the Cloud Files API for as long as a
/// caller needs them (no callbacks are registered: the connection serves reading placeholder
/// states), and disconnects them again.
/// </summary>
public sealed class SyncRootConnection : ISyncRootConnection
{
    private readonly ICloudFilterApi _cloudFilterApi;
    private readonly IStorageProvider _storageProvider;
    private readonly IMelvitiaSyncRoot _melvitiaSyncRoot;
    private readonly List<CldApi.CF_CONNECTION_KEY> _connectionKeys = new();

    public SyncRootConnection(ICloudFilterApi cloudFilterApi, IStorageProvider storageProvider, IMelvitiaSyncRoot melvitiaSyncRoot)
    {
        _cloudFilterApi = cloudFilterApi ?? throw new ArgumentNullException(nameof(cloudFilterApi));
        _storageProvider = storageProvider ?? throw new ArgumentNullException(nameof(storageProvider));
        _melvitiaSyncRoot = melvitiaSyncRoot ?? throw new ArgumentNullException(nameof(melvitiaSyncRoot));
    }

    public void ConnectSyncRoots()
    {
        var paths = (SyncRootApiFailure.TryGetCurrentSyncRoots(_storageProvider) ?? Array.Empty<StorageProviderSyncRootInfo>())
            .Where(root => _melvitiaSyncRoot.IsOurSyncRootForCurrentUser(root.Id) && root.Path != null)
            .Select(root => root.Path!.Path)
            .ToList();

        lock (_connectionKeys)
        {
            foreach (var path in paths)
            {
                var callbackTable = new[] { CldApi.CF_CALLBACK_REGISTRATION.CF_CALLBACK_REGISTRATION_END };
                _cloudFilterApi.ConnectSyncRoot(path, callbackTable, IntPtr.Zero, CldApi.CF_CONNECT_FLAGS.CF_CONNECT_FLAG_NONE, out var connectionKey)
                    .ThrowIfFailed("Failed to connect the sync root at " + path);
                _connectionKeys.Add(connectionKey);
            }
        }
    }

    public void DisconnectSyncRoots()
    {
        lock (_connectionKeys)
        {
            foreach (var connectionKey in _connectionKeys)
            {
                _cloudFilterApi.DisconnectSyncRoot(connectionKey);
            }

            _connectionKeys.Clear();
        }
    }
}
