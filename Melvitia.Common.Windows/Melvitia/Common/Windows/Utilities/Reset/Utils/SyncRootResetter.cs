using System;
using System.Collections.Generic;
using System.Linq;
using Melvitia.Common.Utilities.Reset.Utils;
using IMelvitiaSyncRoot = Melvitia.Common.Contracts.Interfaces.IMelvitiaSyncRoot;

namespace Melvitia.Common.Windows.Utilities.Reset.Utils;

/// <summary>Unregisters the current user's sync roots of the product.</summary>
public sealed class SyncRootResetter : ISyncRootResetter
{
    private readonly IStorageProvider _storageProvider;
    private readonly IMelvitiaSyncRoot _melvitiaSyncRoot;

    public SyncRootResetter(IStorageProvider storageProvider, IMelvitiaSyncRoot melvitiaSyncRoot)
    {
        _storageProvider = storageProvider ?? throw new ArgumentNullException(nameof(storageProvider));
        _melvitiaSyncRoot = melvitiaSyncRoot ?? throw new ArgumentNullException(nameof(melvitiaSyncRoot));
    }

    public event Action<IReadOnlyCollection<string>>? SyncRootIdsDiscovered;

    public event Action<string>? UnregistringSyncRoot;

    public SyncRootResetterResult RunSyncRootReset()
    {
        var ours = _storageProvider.GetCurrentSyncRoots()
            .Where(root => _melvitiaSyncRoot.IsOurSyncRootForCurrentUser(root.Id))
            .ToList();
        SyncRootIdsDiscovered?.Invoke(ours.Select(root => root.Id).ToList());

        var removed = new List<RemovedSyncRoot>();
        foreach (var root in ours)
        {
            UnregistringSyncRoot?.Invoke(root.Id);
            _storageProvider.UnregisterSyncRoot(root.Id);
            removed.Add(new RemovedSyncRoot(root.Id, root.DisplayNameResource, root.Path?.Path ?? string.Empty));
        }

        return new SyncRootResetterResult(removed);
    }
}
