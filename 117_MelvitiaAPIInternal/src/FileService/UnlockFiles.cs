/*
 * Releases locks on the requested files, one at a time and in request order, with one result per
 * path. It mirrors the lock operation: it checks the path and that the file exists, finds the
 * drive, and reads the file id from extended info. It then calls the remote UnlockFileAsync and
 * writes the returned lock information into a local custom property. Validation failures become
 * failed results, while exceptions from the remote or property calls are not caught and end the
 * whole batch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melvitia.API.Internal.Contracts.FileService;
using Melvitia.API.Internal.Contracts.FileService.Request;
using Melvitia.API.Internal.Contracts.FileService.Response;
using Melvitia.Core;
using Melvitia.Core.Drive;
using Melvitia.Common.Contracts.FileSystem.Common;
using FileInfo = System.IO.FileInfo;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.API.Internal.FileService
{
	internal class UnlockFiles : IUnlockFiles
	{
		private readonly IResponseFactory _responseFactory;
		private readonly IDriveSelector _driveSelector;
		private readonly IRemoteFileSystemResolver _remoteFileSystemResolver;
		private readonly IWriteOnlyCustomPropertyManager _propertyManager;

		public UnlockFiles(
			IResponseFactory responseFactory, 
			IDriveSelector driveSelector, 
			IRemoteFileSystemResolver remoteFileSystemResolver,
			IWriteOnlyCustomPropertyManager propertyManager)
		{
			Autodesk.Extensions.Check.IsNotNull(responseFactory, nameof(responseFactory));
			Autodesk.Extensions.Check.IsNotNull(driveSelector, nameof(driveSelector));
			Autodesk.Extensions.Check.IsNotNull(remoteFileSystemResolver, nameof(remoteFileSystemResolver));
			Autodesk.Extensions.Check.IsNotNull(propertyManager, nameof(propertyManager));
			_responseFactory = responseFactory;
			_driveSelector = driveSelector;
			_remoteFileSystemResolver = remoteFileSystemResolver;
			_propertyManager = propertyManager;
		}

		public async Task<IUnlockFilesResponse> ExecuteAsync(ILockFilesRequest request)
		{
			Autodesk.Extensions.Check.IsNotNull(request, nameof(request));

			var results = new List<Contracts.FileService.Models.IFileOperationResult>();
			
			// An empty request gives a response with an empty result list.
			if (!request.FilePaths.Any())
			{
				return _responseFactory.CreateUnlockFilesResponse(results);
			}

			foreach (var filePath in request.FilePaths)
			{
				// Awaiting each file before the next keeps the results in the same order as the
				// request's paths.
				var result = await UnlockSingleFileAsync(filePath).ConfigureAwait(false);
				results.Add(result);
			}

			return _responseFactory.CreateUnlockFilesResponse(results);
		}

		private async Task<Contracts.FileService.Models.IFileOperationResult> UnlockSingleFileAsync(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				return _responseFactory.CreateFileOperationResult(filePath, false, "Invalid file path");
			}

			var fileInfo = new FileInfo(filePath);
			// Directories fail this check too, because FileInfo.Exists is false for them.
			if (!fileInfo.Exists)
			{
				return _responseFactory.CreateFileOperationResult(filePath, false, "File does not exist");
			}

			var fileSystemPath = new Autodesk.Common.IO.FileSystemPath(filePath);
			var drive = _driveSelector.TryFindDriveByPath(fileSystemPath);
			
			if (drive == null)
			{
				return _responseFactory.CreateFileOperationResult(filePath, false, "File is not managed by Desktop Connector");
			}

			var fileInfoDictionary = drive.GetFileSystemExtendedInfos(new[] { fileSystemPath });
			
			// Without an extended-info entry there is no file id to unlock, so the file fails
			// here.
			if (fileInfoDictionary.Count == 0 || !fileInfoDictionary.TryGetValue(fileSystemPath, out var extendedFileInfo))
			{
				return _responseFactory.CreateFileOperationResult(filePath, false, "File information not found in Desktop Connector database");
			}

			// The drive's configured type selects which remote file system receives the unlock.
			var fileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(drive.Settings.DriveType);
			var executionContext = ExecutionContext.Empty;

			var unlockFileResponse = await fileSystem.UnlockFileAsync(
				executionContext,
				extendedFileInfo.FileId,
				true,
				System.Threading.CancellationToken.None).ConfigureAwait(false);

			// The property is set only after the unlock returns, using the lock state from the
			// response's result file.
			await _propertyManager.SetLockStatusPropertyAsync(
				fileSystemPath,
				unlockFileResponse.ResultFile.LockInformation).ConfigureAwait(false);

			// Success means both awaited calls returned without throwing.
			return _responseFactory.CreateFileOperationResult(filePath, true, null);
		}
	}
}
