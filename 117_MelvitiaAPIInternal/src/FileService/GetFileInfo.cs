/*
 * Reports what is known about one local file. After checking the path and that the file exists, it
 * looks for a mounted drive that covers the file. Without a drive the file is reported Unmanaged,
 * with only its name and size. With a drive it finds the queued job for the file and gathers
 * incident and paused-processor text as reasons. It then works out a sync state from the drive's
 * sync status or extended info, and adds lock details when the drive has an entry for the path.
 * Every response is built by the response factory and returned as an already completed task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melvitia.API.Internal.Contracts.FileService;
using Melvitia.API.Internal.Contracts.FileService.Models;
using Melvitia.API.Internal.Contracts.FileService.Request;
using Melvitia.API.Internal.Contracts.FileService.Response;
using Autodesk.Common.Exceptions;
using Melvitia.Core.AttentionManager;
using Melvitia.Core.Drive;
using Melvitia.Core.JobProcessor;
using FileInfo = System.IO.FileInfo;

namespace Melvitia.API.Internal.FileService
{
	internal class GetFileInfo : IGetFileInfo
	{
		private readonly IDriveSelector _driveSelector;
		private readonly IJobProcessor _jobProcessor;
		private readonly IAttentionManager _attentionManager;
		private readonly IJobProcessorController _jobProcessorController;
		private readonly IResponseFactory _responseFactory;

		public GetFileInfo(
			IDriveSelector driveSelector,
			IJobProcessor jobProcessor,
			IAttentionManager attentionManager,
			IJobProcessorController jobProcessorController,
			IResponseFactory responseFactory)
		{
			Autodesk.Extensions.Check.IsNotNull(driveSelector, nameof(driveSelector));
			Autodesk.Extensions.Check.IsNotNull(jobProcessor, nameof(jobProcessor));
			Autodesk.Extensions.Check.IsNotNull(attentionManager, nameof(attentionManager));
			Autodesk.Extensions.Check.IsNotNull(jobProcessorController, nameof(jobProcessorController));
			Autodesk.Extensions.Check.IsNotNull(responseFactory, nameof(responseFactory));

			_driveSelector = driveSelector;
			_jobProcessor = jobProcessor;
			_attentionManager = attentionManager;
			_jobProcessorController = jobProcessorController;
			_responseFactory = responseFactory;
		}

		public Task<IGetFileInfoResponse> ExecuteAsync(IGetFileInfoRequest request)
		{
			Autodesk.Extensions.Check.IsNotNull(request, nameof(request));

			// A null or empty path is rejected here, because the FileInfo constructor would throw
			// on an empty string; the response carries no models, only the message.
			if (string.IsNullOrEmpty(request.FilePath))
			{
				return Task.FromResult(_responseFactory.CreateGetFileInfoResponse(
					FileStatus.Inaccessible,
					null,
					null,
					null,
					null,
					"Invalid file path"));
			}

			var fileInfo = new FileInfo(request.FilePath);
			// FileInfo.Exists is false for directories, so a folder path also gets the "File does
			// not exist" response.
			if (!fileInfo.Exists)
			{
				return Task.FromResult(_responseFactory.CreateGetFileInfoResponse(
					FileStatus.Inaccessible,
					null,
					null,
					null,
					null,
					"File does not exist"));
			}

			// The name and length model is built before the drive lookup so that even the
			// Unmanaged response carries it.
			var fileInfoModel = _responseFactory.CreateOperatingSystemInfo(
				fileInfo.Name,
				fileInfo.Length);

			var filePath = new Autodesk.Common.IO.FileSystemPath(request.FilePath);
			// A null drive means no mounted drive covers this path; the remaining steps all need
			// the drive, so the method returns here.
			var drive = _driveSelector.TryFindDriveByPath(filePath);
			if (drive == null)
			{
				return Task.FromResult(_responseFactory.CreateGetFileInfoResponse(
					FileStatus.Unmanaged,
					fileInfoModel,
					null,
					null,
					null,
					null));
			}

			// The job set is read once and reused for both the path match and the job filter
			// below, so both work from the same snapshot.
			var jobs = _jobProcessor.GetJobSet();
			// Jobs with a null Path are dropped first, which keeps GetNonNullOrThrow from
			// throwing. Matching uses FileSystemPath equality, and if several jobs share the path
			// the first one wins.
			var job = jobs.Where(j => j.Path != null).FirstOrDefault(j =>
				filePath.Equals(new Autodesk.Common.IO.FileSystemPath(
					(string)Autodesk.Common.Exceptions.ExceptionUtils.GetNonNullOrThrow(j.Path, nameof(j.Path), nameof(ExecuteAsync)))));
			// When no job matches, the "no job" text goes in the state slot and the type and
			// description are null; otherwise the title and description are joined by a newline.
			var jobModel = job != null
				? _responseFactory.CreateJobStatus(
					$"{job.State}",
					$"{job.Type}",
					job.GetTitle() + "\n" + job.GetDescription())
				: _responseFactory.CreateJobStatus("No job is queued for this file", null, null);

			var extendedFileInfoReasons = new List<string>();
			// Every attention incident is added with no filtering by this file, so incident text
			// appears for any tracked file.
			var attentionIncidents = _attentionManager.GetAttentionIncidents();
			if (attentionIncidents.Any())
			{
				foreach (var incident in attentionIncidents)
				{
					extendedFileInfoReasons.Add(incident.Title + "\n" + incident.Description);
				}
			}

			// The filter is fetched whether or not a job matched, but it only adds a reason when a
			// job was found and the filter rejects it.
			var jobFilter = _jobProcessorController.UpdateParticipantStateAndGetJobFilter(jobs);
			if (job != null && !jobFilter.AllowJob(job))
			{
				extendedFileInfoReasons.Add("Desktop Connector job processor is paused.");
			}

			// The same single-path dictionary serves as the sync-state fallback in GetSyncStatus
			// and as the source of lock info below.
			var fileInfoDictionary = drive.GetFileSystemExtendedInfos(new[] { filePath });
			var fileSyncStatus = GetSyncStatus(drive, filePath, extendedFileInfoReasons, fileInfoDictionary);

			// A missing entry still reports TrackedByDc, because a drive covers the path, but the
			// lock info is left null.
			if (fileInfoDictionary.Count == 0 || !fileInfoDictionary.TryGetValue(filePath, out var extendedFileInfo))
			{
				return Task.FromResult(_responseFactory.CreateGetFileInfoResponse(
					FileStatus.TrackedByDc,
					fileInfoModel,
					fileSyncStatus,
					jobModel,
					null,
					null));
			}

			var lockInfo = CreateLockInfo(extendedFileInfo);

			return Task.FromResult(_responseFactory.CreateGetFileInfoResponse(
				FileStatus.TrackedByDc,
				fileInfoModel,
				fileSyncStatus,
				jobModel,
				lockInfo,
				null));
		}

		/// <summary>
		/// Returns a sync state plus a reason message. It works on a copy of the caller's reasons,
		/// so the list passed in is not changed. The state comes from the drive's sync status, or
		/// else from whether the file is in the extended info.
		/// </summary>
		private Contracts.FileService.Models.ISyncStatus GetSyncStatus(
			Melvitia.VirtualFileSystem.Contracts.IMountedDrive drive,
			Autodesk.Common.IO.FileSystemPath fileSystemPath,
			List<string> existingReasons,
			IDictionary<Autodesk.Common.IO.FileSystemPath, Melvitia.FileSystem.Common.Contracts.IFileSystemObjectExtendedInformation> fileInfoDictionary)
		{
			var reasons = new List<string>(existingReasons);

			var fileStatuses = drive.GetSyncStatuses(new[] { fileSystemPath });
			// Only the first status is used, since exactly one path was asked for.
			var statusInfo = fileStatuses.FirstOrDefault();

			SyncState syncState;
			if (statusInfo != null)
			{
				// Example: SyncedRemotely true and OnDisk false gives CloudOnly; both false falls
				// to Indeterminate.
				syncState = (statusInfo.SyncedRemotely, statusInfo.OnDisk) switch
				{
					(true, true) => SyncState.InSync,
					(true, false) => SyncState.CloudOnly,
					(false, true) => SyncState.LocalChanges,
					_ => SyncState.Indeterminate
				};
			}
			else if (fileInfoDictionary.ContainsKey(fileSystemPath))
			{
				// With no sync status but an extended-info entry, the local file's presence
				// decides between InSync and CloudOnly.
				syncState = System.IO.File.Exists((string)fileSystemPath) 
					? SyncState.InSync 
					: SyncState.CloudOnly;
			}
			else
			{
				syncState = SyncState.Indeterminate;
				reasons.Add("File is not tracked by the sync system");
			}

			if (syncState == SyncState.InSync)
			{
				// InSync discards every reason, including incident and paused-processor text, so
				// the message ends up null.
				reasons.Clear();
			}
			else if (syncState == SyncState.CloudOnly)
			{
				reasons.Add("File is available in the cloud but not downloaded locally");
			}
			else if (syncState == SyncState.LocalChanges && 
					!reasons.Any(r => r.Contains("local changes")))
			{
				reasons.Add("File has local changes that are not synced");
			}
			else if (syncState == SyncState.Indeterminate && 
					!reasons.Any(r => r.Contains("could not be determined")))
			{
				// For an untracked file both "not tracked" and this text appear, since the first
				// does not contain "could not be determined".
				reasons.Add("Sync state could not be determined");
			}

			// Reasons are joined with newlines; with an empty list the message is null rather than
			// an empty string.
			var detailedReasonMessage = reasons.Any() ? string.Join("\n", reasons) : null;
			
			return _responseFactory.CreateSyncStatus(syncState, detailedReasonMessage);
		}

		private Contracts.FileService.Models.ILockInfo CreateLockInfo(
			Melvitia.FileSystem.Common.Contracts.IFileSystemObjectExtendedInformation extendedFileInfo)
		{
			var fileLockInfo = extendedFileInfo.FileLockInformation;
			var lockStatus = GetLockStatus(extendedFileInfo);
			
			// The lock owner and the DateTime part of LockTime are passed through unchanged.
			return _responseFactory.CreateLockInfo(
				lockStatus,
				fileLockInfo.LockOwner,
				fileLockInfo.LockTime.DateTime);
		}

		private static Contracts.FileService.Models.FileLockStatus GetLockStatus(
			Melvitia.FileSystem.Common.Contracts.IFileSystemObjectExtendedInformation extendedFileInfo)
		{
			// Each source lock status maps to the contract value of the same meaning; any other
			// value becomes Unlocked.
			return extendedFileInfo.FileLockInformation.LockStatus switch
			{
				Melvitia.Common.Contracts.FileSystem.Common.FileLockStatus.UnlockedFile => 
					Contracts.FileService.Models.FileLockStatus.Unlocked,
				Melvitia.Common.Contracts.FileSystem.Common.FileLockStatus.LockedByUser => 
					Contracts.FileService.Models.FileLockStatus.LockedByUser,
				Melvitia.Common.Contracts.FileSystem.Common.FileLockStatus.LockedBySomeone => 
					Contracts.FileService.Models.FileLockStatus.LockedBySomeone,
				Melvitia.Common.Contracts.FileSystem.Common.FileLockStatus.WasLockedByUser => 
					Contracts.FileService.Models.FileLockStatus.WasLockedByUser,
				Melvitia.Common.Contracts.FileSystem.Common.FileLockStatus.WasLockedBySomeone => 
					Contracts.FileService.Models.FileLockStatus.WasLockedBySomeone,
				_ => Contracts.FileService.Models.FileLockStatus.Unlocked
			};
		}
	}
}
