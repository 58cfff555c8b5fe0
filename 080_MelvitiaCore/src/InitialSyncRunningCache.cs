/*
 * Tracks which subscription folders still have initial remote updates pending, using one
 * concurrent set shared by both interfaces it implements. EnqueueInitialRemoteUpdate adds a path
 * and FinishProcessing removes it, so AreInitialUpdatesPending reports a path as pending from its
 * enqueue until its finish call.
 */
using Autodesk.Common.Collections;
using Autodesk.Common.IO;

namespace Melvitia.Core
{
    internal sealed class InitialSyncRunningCache : ISyncManagerInitialSyncRunningCache, ISyncManagerRemoteUpdateNotifier
    {
        private readonly ConcurrentSet<IFolderRelativePath> _initialProcessingSet;

        public InitialSyncRunningCache()
        {
            _initialProcessingSet = new ConcurrentSet<IFolderRelativePath>();
        }

        public bool AreInitialUpdatesPending(IFolderRelativePath subscriptionPath)
        {
            return _initialProcessingSet.Contains(subscriptionPath);
        }

        public void EnqueueInitialRemoteUpdate(IFolderRelativePath subscriptionPath)
        {
            _initialProcessingSet.Add(subscriptionPath);
        }

        public void FinishProcessing(IFolderRelativePath subscriptionPath)
        {
            _initialProcessingSet.Remove(subscriptionPath);
        }
    }
}
