/*
 * Declares how file and folder jobs are built for create, update, move and delete. Each method
 * takes the job's undo configuration, the jobs it depends on and subscription data, and returns an
 * IJob. Values such as parent or target folder ids, reference lists and lock information are
 * passed as delegates rather than values, and completion callbacks hand the remote result back to
 * the caller. Most methods except create-file and delete-folder also take a delegate converting a
 * local id to a remote id.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine;
using SyncEngine.Model;
using static SyncEngine.Model.DiffRecord;

namespace Melvitia.Core.JobProcessor
{
	internal interface IJobFactory
	{
		/// <summary>
		/// Takes parent id, references and completion through one ICreateFileJobInfo object rather
		/// than separate delegates, and receives an ISubscriptionInfo.
		/// </summary>
		IJob CreateCreateFileJob(
			ICreateFileJobInfo createFileJobInfo,
			FileSystemName fileName,
			FilePath fileToUpload,
			ObjectHash hash,
			ISyncFile fileInfo,
			IJobUndoConfiguration undoConfiguration,
			IEnumerable<IJob> dependentJobs,
			ISubscriptionInfo subscriptionInfo);

		/// <summary>
		/// Its completion callback takes no arguments, and it takes no local-to-remote id
		/// conversion delegate.
		/// </summary>
		IJob CreateDeleteFolderJob(
			FileSystemId folderId,
			FolderPath folderPath,
			ObjectHash folderHash,
			Action completionFunc,
			JobUndoConfiguration undoConfiguration,
			IEnumerable<IJob> dependencies,
			ISubscription subscription);

		IJob CreateCreateFolderJob(
			Func<IFileSystemId> getParentFolderId,
			FolderPath folderPath,
			ObjectHash folderHash,
			Action<IRemoteFolder> completionFunc,
			JobUndoConfiguration undoConfiguration,
			IEnumerable<IJob> dependencies,
			ISubscription subscription,
			Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId);

		/// <summary>
		/// Reads references, circular-reference parents and lock information through delegates; its
		/// completion callback receives the remote file, a bool and a DateTime.
		/// </summary>
		IJob CreateUpdateFileJob(
			FileSystemId fileId,
			Func<IEnumerable<IFileSystemReference>> getReferenceIds,
			Func<IEnumerable<IFileSystemReference>> getCircularReferenceParentIds,
			Func<IFileLockInformation> getLockInformation,
			FilePath fileToUpload,
			Modify modifyDiffRecord,
			Action<IRemoteFile, bool, System.DateTime> completionFunc,
			JobUndoConfiguration undoConfiguration,
			IEnumerable<IJob> dependencies,
			ISubscription subscription,
			Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId);

		/// <summary>
		/// Also takes a nullable file size, so a missing size is allowed.
		/// </summary>
		IJob CreateDeleteFileJob(
			FileSystemId fileId,
			FilePath filePath,
			ObjectHash fileHash,
			Action completionFunc,
			JobUndoConfiguration undoConfiguration,
			IEnumerable<IJob> dependencies,
			long? fileSize,
			ISubscription subscription,
			Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId);

		/// <summary>
		/// Takes a requiresJobRefresh flag, receives an ISubscriptionInfo, and passes a bool along
		/// with the remote file on completion.
		/// </summary>
		IJob CreateMoveFileJob(
			FileSystemId fileId,
			FilePath newPathAndName,
			ObjectHash fileHash,
			Func<IFileSystemId> getTargetFolderId,
			Action<IRemoteFile, bool> completionFunc,
			JobUndoConfiguration undoConfiguration,
			IEnumerable<IJob> dependencies,
			bool requiresJobRefresh,
			ISubscriptionInfo subscriptionInfo,
			Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId);

		/// <summary>
		/// Also takes the original folder name and source parent id alongside the new path.
		/// </summary>
		IJob CreateMoveFolderJob(
			FileSystemId folderId,
			FileSystemName originalFolderName,
			FolderPath newFolderPathAndName,
			ObjectHash folderHash,
			FileSystemId sourceParentId,
			Func<IFileSystemId> getTargetFolderId,
			Action<IRemoteFolder> completionFunc,
			JobUndoConfiguration undoConfiguration,
			IEnumerable<IJob> dependencies,
			ISubscription subscription,
			Func<IFileSystemId, IFileSystemId> convertLocalToRemoteId);
	}
}
