/*
 * Operations that change the sync state of a subscription. They undo local changes one at a time
 * or in batches, settle a conflict in favour of the local or remote update, move or delete,
 * auto-rename paths, and launch Explorer. Every operation except GetRevertDiffRecords returns
 * Task<SyncManipulationCompletionStatus>.
 */
using Autodesk.Common.IO;
using SyncEngine.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Melvitia.Core
{
    internal interface ISyncManipulator
    {
        Task<SyncManipulationCompletionStatus> UndoLocalChangeAsync(DiffRecord record);
        Task<SyncManipulationCompletionStatus> UndoLocalChangesBatchAsync(IEnumerable<DiffRecord> diffRecords);
        Task<SyncManipulationCompletionStatus> UndoLocalDeleteAsync(DiffConflict conflict);
        Task<SyncManipulationCompletionStatus> AcceptLocalDelete(DiffConflict conflict);
        Task<SyncManipulationCompletionStatus> AcceptRemoteDeleteAsync(DiffConflict conflict);
        Task<SyncManipulationCompletionStatus> RestoreRemoteDeleteAsync(DiffConflict conflict);
        Task<SyncManipulationCompletionStatus> CopyLocalUpdateAndThenUseRemoteUpdateAsync(DiffConflict conflict);
        /// <summary>
        /// When callerMemberName is omitted, C# fills in the calling member's name through
        /// CallerMemberName.
        /// </summary>
        Task<SyncManipulationCompletionStatus> UseRemoteUpdate(DiffConflict conflict, [CallerMemberName] string callerMemberName = "");
        Task<SyncManipulationCompletionStatus> UseLocalUpdate(DiffConflict conflict);
        Task<SyncManipulationCompletionStatus> UseLocalMove(DiffConflict conflict);
        /// <summary>
        /// Three overloads accept a file path, a folder path or a relative path.
        /// </summary>
        Task<SyncManipulationCompletionStatus> AutoRenameAsync(FilePath filePath);
        Task<SyncManipulationCompletionStatus> AutoRenameAsync(FolderPath folderPath);
        Task<SyncManipulationCompletionStatus> AutoRenameAsync(RelativePath path);
        Task<SyncManipulationCompletionStatus> LaunchExplorer(RelativePath path);
        /// <summary>
        /// Takes IDiffConflict, while the other conflict methods take DiffConflict.
        /// </summary>
        Task<SyncManipulationCompletionStatus> UseRemoteMove(IDiffConflict conflict);

        /// <summary>
        /// Synchronous and internal to the interface; it returns the diff records derived for
        /// reverting the given ones.
        /// </summary>
        internal IReadOnlyCollection<DiffRecord> GetRevertDiffRecords(IEnumerable<DiffRecord> diffRecords);
    }
}
