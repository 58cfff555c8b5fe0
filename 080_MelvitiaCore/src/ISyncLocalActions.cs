using Autodesk.Common.IO;
using SyncEngine.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Melvitia.Core
{
    /// <summary>
    /// This is a super simple consumer of the SyncEngine library;
    /// they ask for good sync operations to perform, and we do them.
    /// </summary>
    internal interface ISyncLocalActions : ISyncManagerTriggers
    {
        /// <summary>
        /// Two overloads undo local changes, one by root path and one by subscription info.
        /// </summary>
        Task RevertChangesToLocalAsync(IReadOnlyCollection<DiffRecord> changes, FileSystemPath subscriptionRoot);
        Task RevertChangesToLocalAsync(IReadOnlyCollection<DiffRecord> changes, ISubscriptionInfo subscriptionInfo);
    }
}
