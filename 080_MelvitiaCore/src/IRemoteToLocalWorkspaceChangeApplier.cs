/*
 * Applies remote changes to the local workspace at three levels: listed item ids of a
 * subscription, a batch of diff records tied to a local state commit hash, and one change set
 * grouped by sync object id and written to disk. It also carries the four events it inherits from
 * IRemoteToLocalWorkspaceChanges.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Core.Utils;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine;
using SyncEngine.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Melvitia.Core
{
    internal interface IRemoteToLocalWorkspaceChangeApplier : IRemoteToLocalWorkspaceChanges
    {
        Task<ApplyRemoteChangesToLocalResult> ApplyRemoteChangesToLocalAsync(ISubscriptionInfo subscription, IEnumerable<string> itemIds);
        Task<SyncManager.ApplyChangesToLocalResult> ApplyChangesToLocalAsync(IReadOnlyCollection<DiffRecord> changes, ObjectHash localStateCommitHash, ISubscriptionInfo subscriptionInfo);
        /// <summary>
        /// Results are keyed by diff record. itemStatuses supplies file property information by
        /// file system id, and isReverting marks a revert pass.
        /// </summary>
        Task<IDictionary<DiffRecord, IApplyToDiskResult>> ApplyChangeListToDiskAsync(IFileSystemId subscriptionFolderId, FileSystemPath subscriptionRoot, IReadOnlyDictionary<FileSystemId, FilePropertyInformation> itemStatuses, LocalChangesBuilder changes, IGrouping<SyncObjectId, DiffRecord> changeSet, bool isReverting);
    }
}
