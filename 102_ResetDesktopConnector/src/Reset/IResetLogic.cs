using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ResetDesktopConnector.Reset
{
    internal interface IResetLogic
    {
        event Action<string> DeletingRegistryKey;

        event Action<string, int> ExaminingRegistryKeys;

        event Action<IReadOnlyCollection<string>> SyncRootIdsDiscovered;

        event Action<string> UnregistringSyncRoot;

        Task<bool> RunLocalUserAsync(bool reconnect);
    }
}
