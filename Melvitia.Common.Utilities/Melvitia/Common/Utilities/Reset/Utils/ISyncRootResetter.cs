using System;
using System.Collections.Generic;

namespace Melvitia.Common.Utilities.Reset.Utils;

public interface ISyncRootResetter
{
    event Action<IReadOnlyCollection<string>> SyncRootIdsDiscovered;

    event Action<string> UnregistringSyncRoot;

    SyncRootResetterResult RunSyncRootReset();
}
