/*
 * Tracks initial remote updates by subscription path: one call enqueues an update and the other
 * marks processing as finished.
 */
using Autodesk.Common.IO;

namespace Melvitia.Core
{
    public interface ISyncManagerInitialSyncRunningCache
    {
        void FinishProcessing(IFolderRelativePath subscriptionPath);

        void EnqueueInitialRemoteUpdate(IFolderRelativePath subscriptionPath);
    }
}
