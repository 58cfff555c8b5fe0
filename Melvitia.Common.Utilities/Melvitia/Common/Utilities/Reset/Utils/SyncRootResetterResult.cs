using System.Collections.Generic;

namespace Melvitia.Common.Utilities.Reset.Utils;

/// <summary>The sync roots a reset unregistered.</summary>
public sealed class SyncRootResetterResult
{
    public SyncRootResetterResult(IReadOnlyCollection<RemovedSyncRoot> removedSyncRoots)
    {
        RemovedSyncRoots = removedSyncRoots;
    }

    public IReadOnlyCollection<RemovedSyncRoot> RemovedSyncRoots { get; }
}
