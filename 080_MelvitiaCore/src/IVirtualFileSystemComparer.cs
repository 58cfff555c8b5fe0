using Autodesk.Common.IO;

using Melvitia.Common.Contracts.Interfaces;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;

using SyncEngine;
using SyncEngine.Scanning;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Core
{
    /// <summary>
    /// This interface provides methods to support workspace scanning.
    /// In particular, we need to be able to compare what we have in the local workspace vs what the cloud thinks
    /// should be in the local workspace. This is done in the SyncStore layer by calling SyncStore.CompareWorkspace().
    /// Then we may need to repair the local workspace based on the comparison results.
    /// None of these can take place in the core layer, since both types of info needed for correct local workspace
    /// repair requires access to both our local workspace and our sync store.
    /// </summary>
    internal interface IVirtualFileSystemComparer
    {
        /// <summary>
        /// Compare what we have in the cloud vs what we have on our local system
        /// </summary>
        /// <param name="scanSource"></param>
        /// <param name="rootScanPath"></param>
        /// <param name="syncStore"></param>
        /// <param name="pathsRequiringScanTracker"></param>
        /// <param name="pendingDeleteTracker"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        CompareWorkspaceResult CompareWorkspace
            (ScanSource scanSource, FolderPath rootScanPath, ISyncStore syncStore, IPathsRequiringScanTracker pathsRequiringScanTracker, IPendingDeleteTracker pendingDeleteTracker, CancellationToken? cancellationToken = default(CancellationToken?));

        /// <summary>
        /// Repair any drift between what we have in the cloud and what we think is in our local workspace for
        /// the subscription whose root is given by scanPath.
        /// </summary>
        /// <param name="scanPath"></param>
        /// <param name="compareWorkspaceResult"></param>
        /// <param name="syncStore"></param>
        /// <param name="pathsRequiringScanTracker"></param>
        /// <returns></returns>
        Task RepairWorkspaceAsync(FolderPath scanPath, CompareWorkspaceResult compareWorkspaceResult, ISyncStoreActions syncStore, IPathsRequiringScanTracker pathsRequiringScanTracker, IPendingDeleteTracker pendingDeleteTracker);
    }
}
