/*
 * Resolves sync conflicts for one subscription folder by pairing reads and commits on a sync store
 * with file operations on disk and with triggers that ask the engine to sync or refresh. Undo
 * paths compute revert diff records under a read lock from the shared and local commit hashes,
 * release the lock, then let the local actions apply those records to disk. Store-side resolutions
 * build an updated tree from a commit, write a new commit object and move a commit hash pointer,
 * all under one write lock. Disk operations retry expected failures up to five attempts with a
 * short delay and report failure as an unsuccessful status carrying a resource message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.Properties;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.LongPath;
using SyncEngine;
using SyncEngine.Model;
using SyncEngine.Model.Store;
using static SyncEngine.SyncOperations;
using ExceptionUtils = Autodesk.Common.Exceptions.ExceptionUtils;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core
{
	/// <summary>
	/// Resolve conflicts within a subscription
	/// </summary>
	internal sealed class SyncManipulator : ISyncManipulator
	{
		/// <summary>
		/// The number of milliseconds to wait between failed copy operations
		/// </summary>
		private const int RetryDelayMs = 50; // 0.05 seconds

		/// <summary>
		/// The maximum number of copy operations to attempt
		/// </summary>
		private const int MaxFileOperationAttempts = 5;

		/// <summary>
		/// Source of commit hashes and locks; every store access in this class goes through
		/// LockStoreForRead or LockStore inside a using block, so each lock is released when its
		/// block exits.
		/// </summary>
		private readonly ISyncStore _syncStore;
		/// <summary>
		/// Built once in the constructor; each local path in this class is this value combined with
		/// a record's or caller's relative path.
		/// </summary>
		private readonly FileSystemPath _subscriptionFullPath; // This is the full path of the subscription
		/// <summary>
		/// Identifies the subscription when TriggerRemoteSync is called after a successful change.
		/// </summary>
		private readonly IFolderRelativePath _subscriptionRelativePath;
		private readonly ISyncLocalActions _syncLocalActions;
		private readonly ILogger _logger;
		/// <summary>
		/// Used for deletes and moves, whose recoverable failures surface as ExpectedException and
		/// are retried.
		/// </summary>
		private readonly IFileSystemOutOfProcess _fileSystemOutOfProcess;
		/// <summary>
		/// In-process file access used for the copy, the local file delete and the exists checks,
		/// whose retries key on IOException and UnauthorizedAccessException instead.
		/// </summary>
		private readonly IFileSystem _fileSystem;
		/// <summary>
		/// Only LaunchExplorer uses this, to start explorer.exe.
		/// </summary>
		private readonly IProcessMethods _process;
		private readonly ISyncOperations _syncOperations;

		/// <summary>
		/// Constructor for SyncManipulator
		/// </summary>
		public SyncManipulator(FileSystemPath rootFolderPath, IFolderRelativePath subscriptionPath,
			ISyncStore syncStore, IFileSystemOutOfProcess fileSystemOutOfProcess, IFileSystem fileSystem, IProcessMethods process,
			ISyncLocalActions syncLocalActions, ISyncOperations syncOperations, ILogger logger = null)
		{
			// The logger is the only dependency not checked, because it is optional.
			Check.IsNotNull(rootFolderPath, "rootFolderPath");
			Check.IsNotNull(subscriptionPath, "subscriptionPath");
			Check.IsNotNull(syncStore, "syncStore");
			Check.IsNotNull(fileSystemOutOfProcess, "fileSystemOutOfProcess");
			Check.IsNotNull(syncLocalActions, "syncLocalActions");
			Check.IsNotNull(fileSystem, "fileSystem");
			Check.IsNotNull(process, "process");
			Check.IsNotNull(syncOperations, "syncOperations");

			_syncStore = syncStore;
			_subscriptionRelativePath = subscriptionPath;
			// Path.Combine joins the two, so root C:\Sync with subscription ProjA gives
			// C:\Sync\ProjA.
			_subscriptionFullPath = new FileSystemPath(Path.Combine(rootFolderPath, subscriptionPath.Value));
			_fileSystemOutOfProcess = fileSystemOutOfProcess;
			_syncLocalActions = syncLocalActions;
			_fileSystem = fileSystem;
			_process = process;
			_syncOperations = syncOperations;

			// Stays null when no logger is given, which is why every log call here uses the
			// null-conditional operator.
			_logger = logger?.CreateContextLogger(new[] { nameof(SyncManipulator) });
		}

		/// <summary>
		/// Takes its own read lock through the internal method; callers already holding a reader
		/// should use the batch variant.
		/// </summary>
		IReadOnlyCollection<DiffRecord> ISyncManipulator.GetRevertDiffRecords(IEnumerable<DiffRecord> diffRecords)
		{
			return GetRevertDiffRecordsInternal(diffRecords);
		}

		internal IReadOnlyCollection<DiffRecord> GetRevertDiffRecordsInternal(
			IEnumerable<DiffRecord> diffRecords)
		{
			// The lock covers only the calculation; the returned list is already materialized, so
			// it stays valid after the reader is disposed.
			using (ISyncStoreReader storeReader = _syncStore.LockStoreForRead(nameof(GetRevertDiffRecordsInternal)))
			{
				return GetRevertDiffRecordsInternalBatch(diffRecords, storeReader);
			}
		}

		/// <summary>
		/// Accepts a caller-supplied reader so several calculations can share one lock, or a cached
		/// reader wrapping it.
		/// </summary>
		internal IReadOnlyCollection<DiffRecord> GetRevertDiffRecordsInternalBatch(
			IEnumerable<DiffRecord> diffRecords, ISyncStoreReader storeReader)
		{
			// Determine the recently previously committed stuff that we want to restore
			// (A) Shared
			// (B) Last Local
			IObjectHash localCommitHash = storeReader.GetLocalCommitHash();
			// The revert is calculated between the shared commit and the last local commit, so
			// both hashes must exist before any dependency work starts.
			IObjectHash sharedCommitHash = storeReader.GetSharedCommitHash();
			ExceptionUtils.GetNonNullOrThrow(localCommitHash, nameof(localCommitHash),
				nameof(GetRevertDiffRecordsInternalBatch));
			ExceptionUtils.GetNonNullOrThrow(sharedCommitHash, nameof(sharedCommitHash),
				nameof(GetRevertDiffRecordsInternalBatch));
			// Now revert the operations 
			IReadOnlyCollection<CalculateDependenciesResult> revertDependenciesResults =
				_syncOperations.CalculateRevertDependencies(diffRecords,
					sharedCommitHash.Value, localCommitHash.Value, storeReader);
			// Each dependency result can carry several records; two results with three records
			// each flatten to a list of six, duplicates kept.
			List<DiffRecord> revertDiffRecords = new List<DiffRecord>();
			revertDiffRecords.AddRange(
				revertDependenciesResults.SelectMany(r => r.DiffRecords));
			return revertDiffRecords.AsReadOnly();
		}

		/// <inheritdoc cref="ISyncManipulator.UndoLocalChangesBatchAsync"/>
		public async Task<SyncManipulationCompletionStatus> UndoLocalChangesBatchAsync(
			IEnumerable<DiffRecord> diffRecords)
		{
			// At most one status is ever added, from the catch block below, so a non-empty list
			// means the revert failed.
			List<SyncManipulationCompletionStatus> statuses =
				new List<SyncManipulationCompletionStatus>();
			// Filled by the local function at the end of this method; records that compare equal
			// under DiffRecord's equality collapse into one entry.
			HashSet<DiffRecord> diffRecordBatch = new HashSet<DiffRecord>();

			using (ISyncStoreReader storeReader = _syncStore.LockStoreForRead(nameof(UndoLocalChangesBatchAsync)))
			{
				//in cases where there are more than one diff record provided, use caching since we will likely be using the same
				//object data over and over again.
				if (diffRecords.Count() > 1)
				{
					// For more than one record the reader is wrapped in a cache, which is disposed
					// before the read lock itself.
					using (ReadOnlyCachedSyncStoreActions storeCache = new ReadOnlyCachedSyncStoreActions(storeReader))
					{
						GetAllRevertDiffRecords(storeCache, diffRecords);
					}
				}
				else
				{
					GetAllRevertDiffRecords(storeReader, diffRecords);
				}
			}
			// Runs after the read lock is released, so the disk work does not hold the store lock.
			try
			{
				await _syncLocalActions
					.RevertChangesToLocalAsync(diffRecordBatch, _subscriptionFullPath).ConfigureAwait(false);
			}
			catch (Exception e) when (!e.IsKnownProgrammingException())
			{
				string error = Resources.SyncManipulationStatus_FailedToUndo;
				_logger?.Log(LogType.Error, e, "Failed to undo the local changes");
				statuses.Add(new SyncManipulationCompletionStatus(false, error));
			}

			// A failed revert returns here, so no remote sync is triggered for it.
			if (statuses.Count > 0)
			{
				return statuses[0];
			}

			// Only reached when the revert completed without an exception.
			_syncLocalActions.TriggerRemoteSync(_subscriptionRelativePath);
			return new SyncManipulationCompletionStatus(true);

			// The parameter shadows the outer reader so the same code runs against either the
			// cache or the plain reader.
			void GetAllRevertDiffRecords(ISyncStoreReader storeReader, IEnumerable<DiffRecord> records)
			{
				GetRevertDiffRecordsInternalBatch(records, storeReader)
								.ForEach(dr => diffRecordBatch.Add(dr));
			}
		}

		/// <inheritdoc cref="ISyncManipulator.UndoLocalChangeAsync"/>
		public async Task<SyncManipulationCompletionStatus> UndoLocalChangeAsync(
			DiffRecord record)
		{
			// Single-record variant: takes its own read lock and uses no cache.
			IReadOnlyCollection<DiffRecord> diffRecordBatch =
				GetRevertDiffRecordsInternal(new[] { record });
			try
			{
				await _syncLocalActions
					.RevertChangesToLocalAsync(diffRecordBatch, _subscriptionFullPath).ConfigureAwait(false);
			}
			catch (Exception e) when (!e.IsKnownProgrammingException())
			{
				string error = Resources.SyncManipulationStatus_FailedToUndo;
				_logger?.Log(LogType.Error, e, "Failed to undo the local changes");
				return new SyncManipulationCompletionStatus(false, error);
			}

			_syncLocalActions.TriggerRemoteSync(_subscriptionRelativePath);
			return new SyncManipulationCompletionStatus(true);
		}

		/// <inheritdoc cref="ISyncManipulator.UndoLocalDeleteAsync"/>
		public async Task<SyncManipulationCompletionStatus> UndoLocalDeleteAsync(
			DiffConflict conflict)
		{
			// Reverts the local side of the conflict, restoring the item from committed store data
			// on disk.
			IReadOnlyCollection<DiffRecord> diffRecordBatch =
				GetRevertDiffRecordsInternal(new[] { conflict.Local });
			try
			{
				await _syncLocalActions
					.RevertChangesToLocalAsync(diffRecordBatch, _subscriptionFullPath).ConfigureAwait(false);
			}
			catch (Exception e) when (!e.IsKnownProgrammingException())
			{
				string error = Resources.SyncManipulationStatus_FailedToUndo;
				_logger?.Log(LogType.Error, e, "Failed to undo the local changes");
				return new SyncManipulationCompletionStatus(false, error);
			}

			_syncLocalActions.TriggerRemoteSync(_subscriptionRelativePath);
			return new SyncManipulationCompletionStatus(true);
		}

		/// <inheritdoc cref="ISyncManipulator.AcceptRemoteDeleteAsync"/>
		public async Task<SyncManipulationCompletionStatus>
			AcceptRemoteDeleteAsync(DiffConflict conflict)
		{
			// Delete file 
			Exception lastException = null;
			// The path comes from the local record, while the file-or-folder choice below is taken
			// from the remote object.
			string fileOrFolderPath = Path.Combine(_subscriptionFullPath, conflict.Local.Path.Value);
			int deleteAttemptNumber = 0;
			// Any type other than SyncFolder or SyncFile throws before anything on disk is
			// touched.
			if (conflict.Remote.Object.SyncObject is SyncFolder)
			{
				// Attempts are numbered 0 to 4 and the delay follows every failure but the last,
				// so five failures wait four times 50 ms and leave the counter at 5.
				while (deleteAttemptNumber < MaxFileOperationAttempts)
				{
					try
					{
						await _fileSystemOutOfProcess
							.DeleteDirectoryAsync(new FolderPath(fileOrFolderPath).GetExtendedFolderPath()).ConfigureAwait(false);
						break;
					}
					catch (ExpectedException e)
					{
						lastException = e;
						// Skipping the delay after the final attempt avoids waiting when no retry
						// follows.
						if (deleteAttemptNumber < MaxFileOperationAttempts - 1)
						{
							await Task.Delay(RetryDelayMs).ConfigureAwait(false);
						}

						deleteAttemptNumber++;
					}
				}

				// lastException keeps an earlier failure even when a later attempt succeeds, so a
				// recovered delete is still logged while the status stays successful.
				if (lastException != null)
				{
					_logger?.Log(LogType.Error, lastException, "Could not delete folder {FolderPath}",
						fileOrFolderPath);
				}

				// Only a counter that reached the maximum means every attempt failed; a break
				// leaves it below 5.
				if (deleteAttemptNumber >= MaxFileOperationAttempts)
				{
					string error =
						string.Format(Resources.SyncManipulationStatus_FailedToDeleteFolder, fileOrFolderPath);
					return new SyncManipulationCompletionStatus(false, error);
				}
			}
			else if (conflict.Remote.Object.SyncObject is SyncFile)
			{
				// Same retry pattern as the folder branch, using the file delete call.
				while (deleteAttemptNumber < MaxFileOperationAttempts)
				{
					try
					{
						await _fileSystemOutOfProcess.DeleteFileAsync(
							new FilePath(fileOrFolderPath).GetExtendedFilePath()).ConfigureAwait(false);
						break;
					}
					catch (ExpectedException e)
					{
						lastException = e;
						if (deleteAttemptNumber < MaxFileOperationAttempts - 1)
						{
							await Task.Delay(RetryDelayMs).ConfigureAwait(false);
						}

						deleteAttemptNumber++;
					}
				}

				if (lastException != null)
				{
					_logger?.Log(LogType.Error, lastException, "Could not delete file {FilePath}",
						fileOrFolderPath);
				}

				if (deleteAttemptNumber >= MaxFileOperationAttempts)
				{
					string error = string.Format(Resources.SyncManipulationStatus_FailedToRenameLocalFile,
						fileOrFolderPath);
					return new SyncManipulationCompletionStatus(false, error);
				}
			}
			else
			{
				throw new InvalidOperationException("SyncObject must be a SyncFolder or SyncFile");
			}

			// Only the disk is changed here; no store commit or sync trigger follows a successful
			// delete.
			return new SyncManipulationCompletionStatus(true);
		}

		/// <inheritdoc cref="ISyncManipulator.RestoreRemoteDeleteAsync"/>
		public Task<SyncManipulationCompletionStatus>
			RestoreRemoteDeleteAsync(DiffConflict conflict)
		{
			// The helper runs synchronously and returns a completed task, so the store is already
			// updated or rejected when the refresh is triggered; the refresh runs in both cases.
			Task<SyncManipulationCompletionStatus> result = AcceptRemoteChangeIntoSharedStore(conflict,
				"Resolved conflict with RestoreRemoteDeleteAsync");
			_syncLocalActions.TriggerRefreshJobs(true);
			return result;
		}

		/// <inheritdoc cref="ISyncManipulator.AcceptLocalDelete"/>
		public Task<SyncManipulationCompletionStatus> AcceptLocalDelete(DiffConflict conflict)
		{
			// Records the remote side in the shared store only; the local commit and the disk stay
			// as they are.
			Task<SyncManipulationCompletionStatus> result = AcceptRemoteChangeIntoSharedStore(conflict,
				"Resolved conflict with AcceptLocalDelete");
			_syncLocalActions.TriggerRefreshJobs(true);
			return result;
		}

		/// <inheritdoc cref="ISyncManipulator.CopyLocalUpdateAndThenUseRemoteUpdateAsync"/>
		public async Task<SyncManipulationCompletionStatus>
			CopyLocalUpdateAndThenUseRemoteUpdateAsync(DiffConflict conflict)
		{
			// The local file is copied aside before the remote update deletes it.
			FilePath sourceFilePath = new FilePath(Path.Combine(_subscriptionFullPath, conflict.Local.Path.Value));
			int copyAttemptNumber = 0;
			Exception lastException = null;
			// The destination is chosen once, before the retry loop, so every attempt targets the
			// same name.
			FilePath destinationFilePath = GetNewFilePath(sourceFilePath);
			while (copyAttemptNumber < MaxFileOperationAttempts)
			{
				try
				{
					_fileSystem.CopyFile(sourceFilePath.GetExtendedPath(),
						destinationFilePath.GetExtendedPath(), false);
					break;
				}
				catch (FileNotFoundException)
				{
					// A missing source ends the method at once without retrying or touching the
					// store.
					return new SyncManipulationCompletionStatus(false,
						Resources.SyncManipulationStatus_FileDoesNotExist);
				}
				catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
				{
					// IO and access errors are retried; any other exception propagates to the
					// caller.
					lastException = e;
					if (copyAttemptNumber < MaxFileOperationAttempts - 1)
					{
						await Task.Delay(RetryDelayMs).ConfigureAwait(false);
					}

					copyAttemptNumber++;
				}
			}

			if (lastException != null)
			{
				_logger?.Log(LogType.Error, lastException,
					"Could not copy file {SourceFilePath} to {DestinationFilePath}",
					new object[] { sourceFilePath, destinationFilePath });
			}

			if (copyAttemptNumber >= MaxFileOperationAttempts)
			{
				string error = string.Format(Resources.SyncManipulationStatus_FailedToCopyFile, sourceFilePath,
					destinationFilePath);
				return new SyncManipulationCompletionStatus(false, error);
			}

			// UseRemoteUpdate returns a completed task on every path, so reading Result here does
			// not block.
			SyncManipulationCompletionStatus result =
				UseRemoteUpdate(conflict, nameof(CopyLocalUpdateAndThenUseRemoteUpdateAsync)).Result;
			// On failure the copy made above remains on disk.
			if (!result.Success)
			{
				return result;
			}

			// The sync is triggered only after both the copy and the store update succeed.
			_syncLocalActions.TriggerRemoteSync(_subscriptionRelativePath);
			string successMessage = string.Format(Resources.SyncManipulationStatus_LocalFileRenamed,
				Path.GetFileName(destinationFilePath));
			return new SyncManipulationCompletionStatus(true, successMessage);
		}

		/// <inheritdoc cref="ISyncManipulator.UseRemoteUpdate"/>
		public Task<SyncManipulationCompletionStatus>
			UseRemoteUpdate(DiffConflict conflict, [CallerMemberName]
				string callerMemberName = "")
		{
			// Update shared tree
			using (ISyncStoreActions action = _syncStore.LockStore(nameof(UseRemoteUpdate)))
			{
				// Both trees are built under this single write lock, so neither commit pointer can
				// move between the two updates.
				IObjectHash sharedCommitHash = action.GetSharedCommitHash();
				ExceptionUtils.GetNonNullOrThrow(sharedCommitHash, nameof(sharedCommitHash), nameof(UseRemoteUpdate));
				// Argument order matches the helper below: updated files, updated folders, deleted
				// files, deleted folders, base commit; here the local object's id is removed from
				// the shared tree.
				SyncOperations.CreateUpdatedTreeRequest request = new SyncOperations.CreateUpdatedTreeRequest(
					new List<SyncFile>(),
					new List<SyncFolder>(),
					new[] { conflict.Local.Object.SyncObject.Id },
					Array.Empty<SyncObjectId>(),
					sharedCommitHash);
				SyncOperations.ICreateUpdatedTreeResponse response =
					_syncOperations.CreateUpdatedTree(request, action);

				// Any objects that we could not write into the store, but were part of the tree we wanted to create.
				if (response.OrphanedObjectIds.Count > 0)
				{
					// Critical failure as we cannot update the shared tree.
					return Task.FromResult(new SyncManipulationCompletionStatus(false,
						Resources.SyncManipulationStatus_CannotResolveNow));
				}

				// The commit records the base commit and the new tree, but is not made current
				// until the file delete below succeeds.
				SyncStoreCommit newSharedCommit =
					new SyncStoreCommit("Resolve conflict using remote update by " + callerMemberName, request.CommitHash.Value,
						response.TreeHash.Value);
				ObjectHash newSharedCommitHash = action.WriteObject(newSharedCommit);

				IObjectHash localCommitHash = action.GetLocalCommitHash();
				ExceptionUtils.GetNonNullOrThrow(localCommitHash, nameof(localCommitHash), nameof(UseRemoteUpdate));
				// The same removal is applied on top of the local commit so both trees drop the
				// object.
				SyncOperations.CreateUpdatedTreeRequest request2 = new SyncOperations.CreateUpdatedTreeRequest(
					new List<SyncFile>(),
					new List<SyncFolder>(),
					new[] { conflict.Local.Object.SyncObject.Id },
					Array.Empty<SyncObjectId>(),
					localCommitHash);
				SyncOperations.ICreateUpdatedTreeResponse response2 =
					_syncOperations.CreateUpdatedTree(request2, action);

				// Any objects that we could not write into the store, but were part of the tree we wanted to create.
				if (response2.OrphanedObjectIds.Count > 0)
				{
					// Critical failure as we cannot update the shared tree.
					return Task.FromResult(new SyncManipulationCompletionStatus(false,
						Resources.SyncManipulationStatus_CannotResolveNow));
				}

				SyncStoreCommit newLocalCommit =
					new SyncStoreCommit("Resolve conflict using remote update by " + callerMemberName, request2.CommitHash.Value,
						response2.TreeHash.Value);
				ObjectHash localCommitHash3 = action.WriteObject(newLocalCommit);

				// Deleting the local file keeps disk consistent with both trees no longer
				// containing it.
				string localFileFullPath = Path.Combine(_subscriptionFullPath, conflict.Local.Path.Value);

				try
				{
					// A file already gone counts as success and the method continues to move the
					// pointers.
					_fileSystem.FileDelete(localFileFullPath.GetExtendedPath());
				}
				catch (FileNotFoundException)
				{
					//file doesn't exist, so move on.
				}
				catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
				{
					_logger?.Log(LogType.Error, e, "Failed to delete file {FilePath}",
						localFileFullPath);
					string error = string.Format(Resources.SyncManipulationStatus_FailedToDiscardLocalFile,
						Path.GetFileName(localFileFullPath));
					// Returning here leaves both commit hashes unchanged; the commit objects
					// written above are not made current.
					return Task.FromResult(new SyncManipulationCompletionStatus(false, error));
				}

				// Pointers move only after the disk delete succeeded, shared first and then local.
				action.SetSharedCommitHash(newSharedCommitHash);
				action.SetLocalCommitHash(localCommitHash3);
				// We just realized we do not need to trigger a local sync because the objects from the remote have been
				// accepted into our store. However, deleting the file obliterates any record of it changing on the local.
				_syncLocalActions.TriggerRemoteSync(_subscriptionRelativePath);

				return Task.FromResult(new SyncManipulationCompletionStatus(true));
			}
		}

		/// <inheritdoc cref="ISyncManipulator.UseLocalUpdate"/>
		public Task<SyncManipulationCompletionStatus> UseLocalUpdate(DiffConflict conflict)
		{
			// Accepts the remote side into the shared store and leaves the local file untouched.
			Task<SyncManipulationCompletionStatus> result = AcceptRemoteChangeIntoSharedStore(conflict,
				"Resolved conflict with UseLocalUpdate");
			_syncLocalActions.TriggerRefreshJobs(true);
			return result;
		}

		/// <inheritdoc cref="ISyncManipulator.UseLocalMove"/>
		public Task<SyncManipulationCompletionStatus> UseLocalMove(DiffConflict conflict)
		{
			// Same helper as UseLocalUpdate, with its own commit label.
			Task<SyncManipulationCompletionStatus> result = AcceptRemoteChangeIntoSharedStore(conflict,
				"Resolved conflict with UseLocalMove");
			_syncLocalActions.TriggerRefreshJobs(true);
			return result;
		}

		/// <inheritdoc cref="ISyncManipulator.AutoRenameAsync(FilePath)"/>
		public async Task<SyncManipulationCompletionStatus> AutoRenameAsync(FilePath filePath)
		{
			// The unused name is picked before the retry loop, so every attempt moves to the same
			// target.
			FilePath newFilePath = GetNewFilePath(filePath);
			string newFileName = Path.GetFileName(newFilePath);
			Exception lastException = null;
			int moveAttemptNumber = 0;
			// Same retry pattern as the deletes: five attempts, delays only between them.
			while (moveAttemptNumber < MaxFileOperationAttempts)
			{
				try
				{
					await _fileSystemOutOfProcess.MoveFileOrDirectoryAsync(filePath.GetExtendedFileSystemPath(),
						newFilePath.GetExtendedFileSystemPath()).ConfigureAwait(false);
					break;
				}
				catch (ExpectedException e)
				{
					lastException = e;
					if (moveAttemptNumber < MaxFileOperationAttempts - 1)
					{
						await Task.Delay(RetryDelayMs).ConfigureAwait(false);
					}

					moveAttemptNumber++;
				}
			}

			if (lastException != null)
			{
				_logger?.Log(LogType.Error, lastException,
					"Could not rename file {SourceFilePath} to {DestinationFilePath}",
					new object[] { filePath, newFilePath });
			}

			// Counter at the maximum means every move attempt failed.
			if (moveAttemptNumber >= MaxFileOperationAttempts)
			{
				string error =
					string.Format(Resources.SyncManipulationStatus_FailedToRenameFile, filePath, newFilePath);
				return new SyncManipulationCompletionStatus(false, error);
			}

			// Triggered only after the rename succeeded.
			_syncLocalActions.TriggerRemoteSync(_subscriptionRelativePath);
			string successMessage = string.Format(Resources.SyncManipulationStatus_LocalFileRenamed, newFileName);
			return new SyncManipulationCompletionStatus(true, successMessage);
		}

		/// <inheritdoc cref="ISyncManipulator.AutoRenameAsync(FolderPath)"/>
		public async Task<SyncManipulationCompletionStatus> AutoRenameAsync(FolderPath folderPath)
		{
			// The new name is chosen before the loop; a folder created meanwhile under that name
			// is not rechecked.
			FolderPath newFolderPath = GetNewFolderPath(folderPath);
			// Used only in the success message.
			string newFolderName = _fileSystem.GetDirectoryName(newFolderPath);
			Exception lastException = null;
			int moveAttemptNumber = 0;
			while (moveAttemptNumber < MaxFileOperationAttempts)
			{
				try
				{
					await _fileSystemOutOfProcess.MoveFileOrDirectoryAsync(folderPath.GetExtendedFileSystemPath(),
						newFolderPath.GetExtendedFileSystemPath()).ConfigureAwait(false);
					break;
				}
				catch (ExpectedException e)
				{
					lastException = e;
					if (moveAttemptNumber < MaxFileOperationAttempts - 1)
					{
						await Task.Delay(RetryDelayMs).ConfigureAwait(false);
					}

					moveAttemptNumber++;
				}
			}

			if (lastException != null)
			{
				_logger?.Log(LogType.Error, lastException,
					"Could not rename folder {SourceFolderPath} to {DestinationFolderPath}",
					new object[] { folderPath, newFolderPath });
			}

			// Same failure rule as the file rename: counter equal to the maximum.
			if (moveAttemptNumber >= MaxFileOperationAttempts)
			{
				string error =
					string.Format(Resources.SyncManipulationStatus_FailedToRenameFolder, folderPath, newFolderPath);
				return new SyncManipulationCompletionStatus(false, error);
			}

			_syncLocalActions.TriggerRemoteSync(_subscriptionRelativePath);
			string successMessage = string.Format(Resources.SyncManipulationStatus_LocalFolderRenamed, newFolderName);
			return new SyncManipulationCompletionStatus(true, successMessage);
		}

		/// <inheritdoc cref="ISyncManipulator.AutoRenameAsync(RelativePath)"/>
		public async Task<SyncManipulationCompletionStatus> AutoRenameAsync(RelativePath path)
		{
			// The path is wrapped as a FilePath even when it names a folder; the folder check runs
			// first, so a directory always takes the folder branch.
			FilePath fileOrFolderPath = new FilePath(Path.Combine(_subscriptionFullPath, path.Value));
			if (_fileSystem.DirectoryExists(fileOrFolderPath.Value.GetExtendedPath()))
			{
				return await AutoRenameAsync(new FolderPath(fileOrFolderPath)).ConfigureAwait(false);
			}

			if (_fileSystem.FileExists(fileOrFolderPath.Value.GetExtendedPath()))
			{
				return await AutoRenameAsync(new FilePath(fileOrFolderPath)).ConfigureAwait(false);
			}

			// Neither a directory nor a file exists at the path, so nothing is renamed and no sync
			// is triggered.
			_logger?.Log(LogType.Error, "Supplied path {FileOrFolderPath} is not a valid file or folder",
				path.Value);
			string error = string.Format(Resources.SyncManipulationStatus_PathError, path.Value);
			return new SyncManipulationCompletionStatus(false, error);
		}

		/// <summary>
		/// Launches the explorer at the supplied path given.  This path might not exist but attempts to navigate to
		/// as close as possible.
		/// </summary>
		/// <param name="path">A relative path on the file system containing a file within a subscription</param>
		/// <returns>Task indicating completion</returns>
		public Task<SyncManipulationCompletionStatus> LaunchExplorer(RelativePath path)
		{
			// Null paths stop here before building the command line.
			Check.IsNotNull(path, nameof(path));
			// launch explorer to the folder where the file is located so the user can manually intervene
			string fullPathOfFileToLaunch =
				LongPath.LongPathHelper.TryGetShortPathIfRequired(Path.Combine(_subscriptionFullPath, path.Value),
					out string shortPath)
					? shortPath
					: _subscriptionFullPath;
			// The /select switch with a quoted path opens the containing folder with the item
			// selected; when no path is returned it falls back to the subscription root.
			_process.Start("explorer.exe", "/select,\"" + fullPathOfFileToLaunch + "\"");
			return Task.FromResult(new SyncManipulationCompletionStatus(true));
		}

		/// <summary>
		/// Example on machine WS01: C:\Sync\ProjA\plan.dwg first tries plan-WS01.dwg, then
		/// plan-WS01 (2).dwg, plan-WS01 (3).dwg and so on.
		/// </summary>
		private FilePath GetNewFilePath(FilePath originalPath)
		{
			string ext = Path.GetExtension(originalPath);
			string name = Path.GetFileNameWithoutExtension(originalPath);
			// Path.GetDirectoryName returns null for a root path, so an empty directory is used
			// instead.
			string dir = Path.GetDirectoryName(originalPath) ?? string.Empty;
			string newFileName = name + "-" + Environment.MachineName + ext;
			string newFileNameFullPath = Path.Combine(dir, newFileName);
			int i = 2;
			// Probes until a free name is found; the counter starts at 2 so the first clash yields
			// (2).
			while (_fileSystem.FileExists(newFileNameFullPath.GetExtendedPath()))
			{
				newFileName = name + "-" + Environment.MachineName + " (" + i + ")" + ext;
				newFileNameFullPath = Path.Combine(dir, newFileName);
				++i;
			}

			return new FilePath(newFileNameFullPath);
		}

		/// <summary>
		/// Example on machine WS01: folder Drawings becomes Drawings-WS01, then Drawings-WS01 (2)
		/// if that already exists.
		/// </summary>
		private FolderPath GetNewFolderPath(FolderPath originalPath)
		{
			string currentFolderName = _fileSystem.GetDirectoryName(originalPath);
			string parentDirectoryFullName =
				_fileSystem.GetParentDirectoryFullName(originalPath.Value.GetExtendedPath());
			// A folder with no parent cannot be renamed beside itself, so a null parent throws.
			ExceptionUtils.GetNonNullOrThrow(parentDirectoryFullName, nameof(parentDirectoryFullName), nameof(GetNewFolderPath));
			// The parent arrives in extended form and is converted back before combining, because
			// the combined path is re-extended when checked and used.
			string formattedParentDirectory = parentDirectoryFullName.GetNonExtendedPath();
			string newFolderName = currentFolderName + "-" + Environment.MachineName;
			string newFolderNameFullPath = Path.Combine(formattedParentDirectory, newFolderName);
			int i = 2;
			while (_fileSystem.DirectoryExists(newFolderNameFullPath.GetExtendedPath()))
			{
				newFolderName = currentFolderName + "-" + Environment.MachineName + " (" + i + ")";
				newFolderNameFullPath = Path.Combine(formattedParentDirectory, newFolderName);
				++i;
			}

			return new FolderPath(newFolderNameFullPath);
		}

		/// <summary>
		/// Shared by the accept-style resolutions; it changes only the shared commit and never the
		/// disk.
		/// </summary>
		private Task<SyncManipulationCompletionStatus> AcceptRemoteChangeIntoSharedStore(IDiffConflict conflict,
			string commitLabel, [CallerMemberName] string callerMemberName = "")
		{
			// Update shared tree
			using (ISyncStoreActions action = _syncStore.LockStore(nameof(AcceptRemoteChangeIntoSharedStore)))
			{
				// determine shared updates shared tree
				List<SyncFile> updatedFiles = new List<SyncFile>();
				List<SyncFolder> updatedFolders = new List<SyncFolder>();
				List<SyncObjectId> deletedFiles = new List<SyncObjectId>();
				List<SyncObjectId> deletedFolders = new List<SyncObjectId>();
				// The remote object's type and whether the remote record is a Delete decide which
				// of the four lists gets the single entry.
				if (conflict.Remote.Object.SyncObject is SyncFolder folder)
				{
					if (conflict.Remote is DiffRecord.Delete)
					{
						deletedFolders.Add(conflict.Remote.Object.SyncObject.Id);
					}
					else
					{
						updatedFolders.Add(folder);
					}
				}
				else if (conflict.Remote.Object.SyncObject is SyncFile syncFile)
				{
					if (conflict.Remote is DiffRecord.Delete)
					{
						deletedFiles.Add(conflict.Remote.Object.SyncObject.Id);
					}
					else
					{
						updatedFiles.Add(syncFile);
					}
				}
				else
				{
					// Only folders and files are handled; anything else throws before the store is
					// written.
					throw new InvalidOperationException("The conflict sync object is not of the correct type!");
				}

				// The new tree is built on top of the current shared commit.
				IObjectHash sharedCommitHash = action.GetSharedCommitHash();
				ExceptionUtils.GetNonNullOrThrow(sharedCommitHash, nameof(sharedCommitHash),
					nameof(AcceptRemoteChangeIntoSharedStore));
				SyncOperations.CreateUpdatedTreeRequest request =
					new SyncOperations.CreateUpdatedTreeRequest(updatedFiles, updatedFolders, deletedFiles,
						deletedFolders, sharedCommitHash);
				SyncOperations.ICreateUpdatedTreeResponse response =
					_syncOperations.CreateUpdatedTree(request, action);

				// Any objects that we could not write into the store, but were part of the tree we wanted to create.
				if (response.OrphanedObjectIds.Count > 0)
				{
					// Critical failure as we cannot update the shared tree.
					return Task.FromResult(new SyncManipulationCompletionStatus(false,
						Resources.SyncManipulationStatus_CannotResolveNow));
				}

				// callerMemberName names the public wrapper, so UseLocalMove produces "Resolved
				// conflict with UseLocalMove (by UseLocalMove)".
				SyncStoreCommit newCommit = new SyncStoreCommit(commitLabel + " (by " + callerMemberName + ")",
					request.CommitHash.Value,
					response.TreeHash.Value);
				ObjectHash commitHash = action.WriteObject(newCommit);

				// Only the shared pointer moves; the local commit hash is left as it was.
				action.SetSharedCommitHash(commitHash);
				return Task.FromResult(new SyncManipulationCompletionStatus(true));
			}
		}

		/// <inheritdoc cref="ISyncManipulator.UseRemoteMove"/>
		public Task<SyncManipulationCompletionStatus> UseRemoteMove(
			IDiffConflict conflict)
		{
			// The item currently at the local path is moved to where the remote side placed it.
			FileSystemPath localPath = new FileSystemPath(Path.Combine(_subscriptionFullPath, conflict.Local.Path.Value));
			FileSystemPath destinationPath = new FileSystemPath(Path.Combine(_subscriptionFullPath, conflict.Remote.Path.Value));
			try
			{
				// Runs synchronously; a failure is caught below and becomes an unsuccessful
				// status.
				_fileSystemOutOfProcess.MoveFileOrDirectory(localPath.GetExtendedFileSystemPath(), destinationPath.GetExtendedFileSystemPath());
				//if we have a dependent conflict of missing parent directory, we will now accept it
				if (conflict.DependentConflicts.FirstOrDefault(c => c.ConflictType == ConflictType.LocalDelete) != null)
				{
					// A dependent LocalDelete conflict means the move alone does not settle the
					// store, so the remote change is also committed to the shared tree.
					return AcceptRemoteChangeIntoSharedStore(conflict, "Resolved dependent conflict of UseRemoteMove");
				}
			}
			catch (Exception e) when ((e is IOException) || (e is ExpectedException))
			{
				// Only IO and expected failures are caught; other exceptions propagate to the
				// caller.
				_logger?.Log(LogType.Error, e, "Failed to take the remote move, another conflict may need to be resolved first");
				return Task.FromResult(new SyncManipulationCompletionStatus(false, Resources.SyncManipulationStatus_FailedToMoveMultipleConflict));
			}
			return Task.FromResult(new SyncManipulationCompletionStatus(true));
		}
	}
}
