using Autodesk.Common.IO;

namespace Melvitia.Core
{
    /// <summary>
    /// Services the job refresher needs from the sync manager.
    /// </summary>
    internal interface ISyncManagerServicesForJobRefresher : ISyncManagerPausedProvider, ISyncManagerTriggers
    {
        /// <summary>
        /// Allow the job refresher to find out the current subscriptions.
        /// </summary>
        System.Collections.Generic.IReadOnlyDictionary<IFolderRelativePath, ISubscriptionInfo> GetSubscriptions();
    }
}
