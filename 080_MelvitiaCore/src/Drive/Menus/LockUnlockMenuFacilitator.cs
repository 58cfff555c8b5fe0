/*
 * Offers either a Lock or an Unlock entry for one selected file, based on the lock status the
 * dispatcher reports for it, and carries out the chosen action. GetMenus reads the status through
 * GetLockState, while TryExecuteCommandAsync acts only on the option id. The two methods are
 * linked only by the ids "Lock" and "Unlock" taken from SupportedAction. After the dispatcher
 * locks or unlocks the file, its returned result is written through the custom property manager
 * and logged.
 */
namespace Melvitia.Core.Drive.Menus
{
    using Autodesk.Common;
    using Autodesk.Common.IO;
    using Autodesk.Common.Logging;
    using Autodesk.Extensions;
    using Melvitia.Common.Contracts.FileSystem.Common;
    using Melvitia.Common.Contracts.FileSystem.Virtual;
    using Melvitia.Common.Utilities;
    using Melvitia.Common.Utilities.Exceptions;
    using Melvitia.Core.Drive;
    using Melvitia.Core.Properties;
    using Melvitia.FileSystem.Common.Contracts;
    using Melvitia.LongPath;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Gets menus and manages execution of Virtual Drive menu items that encapsulate "Lock" related commands.
    /// </summary>
    internal sealed class LockUnlockMenuFacilitator : IPartialMenuFacilitator
    {
        private readonly IVirtualFileSystemDispatcher _dispatcher;
        private readonly IWriteOnlyCustomPropertyManager _propertyManager;
        private readonly ILogger _logger;

        /// <inheritdoc/>
        public MenuFacilitatorId Id => MenuFacilitatorId.LockUnlock;

        public LockUnlockMenuFacilitator(IVirtualFileSystemDispatcher dispatcher, IWriteOnlyCustomPropertyManager propertyManager, ILogger logger)
        {
            Check.IsNotNull(dispatcher, nameof(dispatcher));
            Check.IsNotNull(propertyManager, nameof(propertyManager));
            Check.IsNotNull(logger, nameof(logger));

            this._dispatcher = dispatcher;
            this._propertyManager = propertyManager;
            this._logger = logger.CreateContextLogger(new[] { nameof(LockUnlockMenuFacilitator) });
        }

        /// <inheritdoc/>
        public IEnumerable<IMenuOption> GetMenus(IEnumerable<FileSystemPath> selection)
        {
            // Lock commands apply to exactly one item; zero or several items get no entry.
            if (selection.Count() != 1)
            {
                return Enumerable.Empty<IMenuOption>();
            }

            FileSystemPath singleSelection = selection.First();

            // Paths longer than LongPathHelper.MaxPath get no entry, and the dispatcher is not
            // queried for them.
            if (singleSelection.Value.Length > LongPathHelper.MaxPath)
            {
                return Enumerable.Empty<IMenuOption>();
            }

            LockState selectionLockState = this.GetLockState(singleSelection);

            if (selectionLockState == LockState.NotApplicable)
            {
                return Enumerable.Empty<IMenuOption>();
            }

            // Only LockedByMe turns the entry into Unlock, while Unlocked gives Lock. The same
            // flag is passed as the option's third argument.
            bool isLockedByUser = selectionLockState == LockState.LockedByMe;

            string menuHeader = isLockedByUser ? Resources.CmdUnLock : Resources.CmdLock;
            string menuOptionId = isLockedByUser ? nameof(SupportedAction.Unlock) : nameof(SupportedAction.Lock);

            return new List<IMenuOption>() { new MenuOption(menuHeader, menuOptionId, isLockedByUser) };
        }

        private LockState GetLockState(FileSystemPath selection)
        {
            // The dispatcher is asked about one path, so only the first entry of its answer is
            // used. An entry whose Value is null yields NotApplicable and therefore no menu entry.
            var localFileInfo = this._dispatcher.GetLocallyTrackedFileExtendedInfo(new[] { selection }).FirstOrDefault();
            if (localFileInfo.Value is null)
            {
                return LockState.NotApplicable;
            }

            // Only the Unlocked and Locked statuses map to a menu state; any other status falls to
            // NotApplicable.
            return localFileInfo.Value.FileLockInformation.LockStatus switch
            {
                FileLockStatus.Unlocked => LockState.Unlocked,
                FileLockStatus.Locked => LockState.LockedByMe,
                _ => LockState.NotApplicable,
            };
        }

        /// <inheritdoc/>
        public async Task<bool> TryExecuteCommandAsync(string menuOptionId, IEnumerable<FileSystemPath> selection, CancellationToken ct)
        {
            // Both names are compared ignoring case. An id matching neither returns false without
            // logging, so another facilitator can handle it.
            bool shouldLock = menuOptionId.Equals(nameof(SupportedAction.Lock), StringComparison.OrdinalIgnoreCase);
            bool shouldUnlock = menuOptionId.Equals(nameof(SupportedAction.Unlock), StringComparison.OrdinalIgnoreCase);
            if (!shouldLock && !shouldUnlock)
            {
                return false;
            }

            int selectionCount = selection.Count();
            if (selectionCount != 1)
            {
                this._logger.Log(LogType.Error, Tags.Commands, null, "Failed to execute {MenuOptionId}; invalid number of items supplied {selectionCount}", menuOptionId, selectionCount);
                return false;
            }

            // The MaxPath check from GetMenus is not repeated here. Instead, a path that the
            // FilePath constructor rejects with ArgumentOutOfRangeException is logged and ends the
            // command.
            string itemPath = (string)selection.First();
            FilePath filePath;
            try
            {
                filePath = new FilePath(itemPath);
            }
            catch (ArgumentOutOfRangeException)
            {
                this._logger.Log(LogType.Error, Tags.Commands, null, "Failed to execute {MenuOptionId}; the path supplied is not a valid file path {path}", menuOptionId, itemPath);

                return false;
            }

            try
            {
                // The option id alone picks the action; the current lock state is not read again
                // here, and both calls use an empty execution context.
                var result = shouldLock
                    ? await this._dispatcher.LockFileAsync(Common.Contracts.FileSystem.Common.ExecutionContext.Empty, filePath, ct, false).ConfigureAwait(false)
                    : await this._dispatcher.UnlockFileAsync(Common.Contracts.FileSystem.Common.ExecutionContext.Empty, filePath, ct, false).ConfigureAwait(false);

                // The property is set only after the dispatcher call completes without throwing.
                // If either step throws ExpectedException the command reports false, and
                // exceptions of other types propagate.
                await this._propertyManager.SetLockStatusPropertyAsync(filePath, result).ConfigureAwait(false);
                this._logger.Log(LogType.Information, Tags.Commands, null, "File {operation} operation attempted; lock status to {newLockStatus} on path {path}", menuOptionId, result.LockStatus.ToString(), itemPath);
            }
            catch (ExpectedException ex)
            {
                this._logger.Log(LogType.Information, Tags.Commands, null, "File {operation} operation failed on path {path}", menuOptionId, itemPath, ex);

                return false;
            }

            return true;
        }

        private enum LockState
        {
            NotApplicable,
            Unlocked,
            LockedByMe,
        }
    }
}
