using Melvitia.Core.Properties;
using System;
using System.Threading.Tasks;

namespace Melvitia.Core.ConflictManagement
{
    /// <summary>
    /// Represents a user actionable resolution for a conflict
    /// </summary>
    public class ConflictAction
    {
        /// <summary>
        /// Instances come only from the factory methods below, which pair each action type with its
        /// localized title and description.
        /// </summary>
        private ConflictAction(ActionType actionType, string label, string description, Func<Task<SyncManipulationCompletionStatus>> resolve)
        {
            ActionType = actionType;
            Title = label;
            Description = description;
            Resolve = resolve;
        }

        /// <summary>
        /// Classification of how the action resolves the conflict (e.g. KeepLocal, KeepBoth).
        /// </summary>
        public ActionType ActionType { get; }

        /// <summary>
        /// User-visible title for the action.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Detailed explanation of what the resolution entails.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Delegate performing the manipulation and returning the sync completion status once executed.
        /// </summary>
        public Func<Task<SyncManipulationCompletionStatus>> Resolve { get; }

        /// <summary>
        /// Creates an action that keeps the local content and discards the remote update..
        /// </summary>
        /// <param name="resolveFunc">Delegate invoked when the user selects this option.</param>
        /// <returns>A <see cref="ConflictAction"/> tailored for content modification conflicts.</returns>
        public static ConflictAction KeepLocalContents(Func<Task<SyncManipulationCompletionStatus>> resolveFunc)
        {
            return new ConflictAction(ActionType.KeepLocal,
                Resources.ConflictResolverAction_KeepMine_Title,
                Resources.ConflictResolverAction_KeepMine_ModifyConflict_Description,
                resolveFunc);
        }

        /// <summary>
        /// Creates an action that keeps the local state for move/rename conflicts.
        /// </summary>
        /// <param name="isFileOperation">Indicates whether the conflicted item is a file (true) or a folder (false).</param>
        /// <param name="resolveFunc">Delegate invoked to keep the local state.</param>
        /// <returns>A <see cref="ConflictAction"/> configured for move conflict resolution.</returns>
        public static ConflictAction KeepLocalMove(bool isFileOperation, Func<Task<SyncManipulationCompletionStatus>> resolveFunc)
        {
            var description = isFileOperation
                ? Resources.ConflictResolverAction_KeepMine_MoveConflict_Description_File
                : Resources.ConflictResolverAction_KeepMine_MoveConflict_Description_Folder;

            return new ConflictAction(ActionType.KeepLocal,
                Resources.ConflictResolverAction_KeepMine_Title,
                description,
                resolveFunc);
        }

        /// <summary>
        /// Creates an action that keeps both the local changes and the remote version.
        /// </summary>
        /// <param name="resolveFunc">Delegate invoked to preserve both sides of the conflict.</param>
        /// <returns>A <see cref="ConflictAction"/> configured for the keep-both strategy.</returns>
        public static ConflictAction KeepBoth(Func<Task<SyncManipulationCompletionStatus>> resolveFunc)
        {
            return new ConflictAction(ActionType.KeepBoth,
                Resources.ConflictResolverAction_KeepBoth_Title,
                Resources.ConflictResolverAction_KeepBoth_ModifyConflict_Description,
                resolveFunc);
        }

        /// <summary>
        /// Creates an action that takes the remote content and discards local updates.
        /// </summary>
        /// <param name="resolveFunc">Delegate invoked to replace local content with the remote revision.</param>
        /// <returns>A <see cref="ConflictAction"/> configured to keep the remote content.</returns>
        public static ConflictAction TakeRemoteContents(Func<Task<SyncManipulationCompletionStatus>> resolveFunc)
        {
            return new ConflictAction(ActionType.TakeRemote,
                Resources.ConflictResolverAction_KeepTheirs_Title,
                Resources.ConflictResolverAction_KeepTheirs_ModifyConflict_Description,
                resolveFunc);
        }

        /// <summary>
        /// Creates an action that takes the remote move/rename while keeping local changes applied afterwards...
        /// </summary>
        /// <param name="isFileOperation">Indicates whether the conflicted item is a file (true) or a folder (false).</param>
        /// <param name="resolveFunc">Delegate invoked to apply the remote move/rename.</param>
        /// <returns>A <see cref="ConflictAction"/> configured for remote move conflicts.</returns>
        public static ConflictAction TakeRemoteMove(bool isFileOperation, Func<Task<SyncManipulationCompletionStatus>> resolveFunc)
        {
            var description = isFileOperation
                ? Resources.ConflictResolverAction_KeepTheirs_MoveConflict_Description_File
                : Resources.ConflictResolverAction_KeepTheirs_MoveConflict_Description_Folder;

            return new ConflictAction(ActionType.TakeRemote,
                Resources.ConflictResolverAction_KeepTheirs_Title,
                description,
                resolveFunc);
        }

        /// <summary>
        /// Creates an action that defers conflict resolution until a later time.
        /// </summary>
        /// <returns>A <see cref="ConflictAction"/> representing the deferred resolution option.</returns>
        public static ConflictAction ResolveLater()
        {
            // Deferring changes nothing and reports a successful completion immediately, without a
            // sync manipulation.
            return new ConflictAction(ActionType.DoNothing,
                Resources.ConflictResolverAction_ResolveLater_Title,
                Resources.ConflictResolverAction_ResolveLater_Description,
                () => Task.FromResult(new SyncManipulationCompletionStatus(true, null)));
        }

        /// <summary>
        /// Creates an action that removes a deleted local file when the remote version has changed.
        /// </summary>
        /// <param name="isFileOperation">Indicates whether the conflicted item is a file (true) or a folder (false).</param>
        /// <param name="resolveFunc">Delegate removing the local object.</param>
        /// <returns>A <see cref="ConflictAction"/> for resolving local delete conflicts.</returns>
        public static ConflictAction DeleteLocal(bool isFileOperation, Func<Task<SyncManipulationCompletionStatus>> resolveFunc)
        {
            var description = isFileOperation
                ? Resources.ConflictResolverAction_KeepTheirs_RemoteDelete_Description_File
                : Resources.ConflictResolverAction_KeepTheirs_RemotelDelete_Description_Folder;

            // Confirming a remote deletion is shown under the keep-theirs title, even though the
            // action type is Delete.
            return new ConflictAction(ActionType.Delete,
                Resources.ConflictResolverAction_KeepTheirs_Title,
                description,
                resolveFunc);
        }

        /// <summary>
        /// Creates an action that removes the remote object after a conflict caused by a local deletion.
        /// </summary>
        /// <param name="isFileOperation">Indicates whether the conflicted item is a file (true) or a folder (false).</param>
        /// <param name="resolveFunc">Delegate deleting the remote object.</param>
        /// <returns>A <see cref="ConflictAction"/> that confirms the local deletion.</returns>
        public static ConflictAction DeleteRemote(bool isFileOperation, Func<Task<SyncManipulationCompletionStatus>> resolveFunc)
        {
            var description = isFileOperation
                ? Resources.ConflictResolverAction_KeepMine_LocalDelete_Description_File
                : Resources.ConflictResolverAction_KeepMine_LocalDelete_Description_Folder;

            // Confirming a local deletion is shown under the keep-mine title.
            return new ConflictAction(ActionType.Delete,
                Resources.ConflictResolverAction_KeepMine_Title,
                description,
                resolveFunc);
        }

        /// <summary>
        /// Creates an action that restores a remote object that was deleted locally.
        /// </summary>
        /// <param name="isFileOperation">Indicates whether the conflicted item is a file (true) or a folder (false).</param>
        /// <param name="resolveFunc">Delegate restoring the deleted remote object.</param>
        /// <returns>A <see cref="ConflictAction"/> that restores the remote item.</returns>
        public static ConflictAction RestoreRemote(bool isFileOperation, Func<Task<SyncManipulationCompletionStatus>> resolveFunc)
        {
            var description = isFileOperation
                ? Resources.ConflictResolverAction_KeepMine_RemoteDelete_Description_File
                : Resources.ConflictResolverAction_KeepMine_RemoteDelete_Description_Folder;

            // Restoring the remote object is shown under the keep-mine title.
            return new ConflictAction(ActionType.Restore,
                Resources.ConflictResolverAction_KeepMine_Title,
                description,
                resolveFunc);
        }

        /// <summary>
        /// Creates an action that restores a local file that was deleted remotely.
        /// </summary>
        /// <param name="isFileOperation">Indicates whether the conflicted item is a file (true) or a folder (false).</param>
        /// <param name="resolveFunc">Delegate restoring the deleted local object.</param>
        /// <returns>A <see cref="ConflictAction"/> configured to restore the local copy.</returns>
        public static ConflictAction RestoreLocal(bool isFileOperation, Func<Task<SyncManipulationCompletionStatus>> resolveFunc)
        {
            var description = isFileOperation
                ? Resources.ConflictResolverAction_KeepTheirs_LocalDelete_Description_File
                : Resources.ConflictResolverAction_KeepTheirs_LocalDelete_Description_Folder;

            // Restoring the local copy is shown under the keep-theirs title.
            return new ConflictAction(ActionType.Restore,
                Resources.ConflictResolverAction_KeepTheirs_Title,
                description,
                resolveFunc);
        }

        /// <summary>
        /// Creates an action that automatically renames the remote item to resolve a naming conflict.
        /// </summary>
        /// <param name="isFileOperation">Indicates whether the conflicted item is a file (true) or a folder (false).</param>
        /// <param name="localObjectName">Name of the local object used in the resolution description.</param>
        /// <param name="resolveFunc">Delegate renaming the remote item.</param>
        /// <returns>A <see cref="ConflictAction"/> configured for automatic renaming.</returns>
        public static ConflictAction AutoRename(bool isFileOperation, string localObjectName, Func<Task<SyncManipulationCompletionStatus>> resolveFunc)
        {
            var description = isFileOperation
                ? Resources.ConflictResolverAction_AutoRename_NameConflict_Description_File
                : Resources.ConflictResolverAction_AutoRename_NameConflict_Description_Folder;

            // The description resource must carry a {0} placeholder, which receives the local
            // object name.
            return new ConflictAction(ActionType.AutoRename,
                Resources.ConflictResolverAction_AutoRename_Title,
                string.Format(description, localObjectName),
                resolveFunc);
        }

        /// <summary>
        /// Creates an action that prompts the user to resolve a naming conflict manually.
        /// </summary>
        /// <param name="isFileOperation">Indicates whether the conflicted item is a file (true) or a folder (false).</param>
        /// <param name="localObjectName">Name of the local object used in the resolution description.</param>
        /// <param name="resolveFunc">Delegate used when the manual resolution workflow is completed.</param>
        /// <returns>A <see cref="ConflictAction"/> configured for manual conflict resolution.</returns>
        public static ConflictAction ResolveManually(bool isFileOperation, string localObjectName, Func<Task<SyncManipulationCompletionStatus>> resolveFunc)
        {
            var description = isFileOperation
                ? Resources.ConflictResolverAction_ResolveManually_NameConflict_Description_File
                : Resources.ConflictResolverAction_ResolveManually_NameConflict_Description_Folder;
            // As with auto-rename, the localized template receives the local object name as {0}.
            return new ConflictAction(ActionType.ResolveManually,
                Resources.ConflictResolverAction_ResolveManually_Title,
                string.Format(description, localObjectName),
                resolveFunc);
        }
    }
}
