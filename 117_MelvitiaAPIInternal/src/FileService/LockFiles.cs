/*
 * Locks the requested files on their remote file system, one at a time and in request order, with
 * one result per path. For each path it checks the path and that the file exists, and finds its
 * mounted drive. It reads the file id from the drive's extended info and calls the remote
 * LockFileAsync. It then writes the returned lock information into a local custom property.
 * Validation failures become failed results, but exceptions from the remote or property calls are
 * not caught and end the whole batch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melvitia.API.Internal.Contracts.FileService;
using Melvitia.API.Internal.Contracts.FileService.Request;
using Melvitia.API.Internal.Contracts.FileService.Response;
using Autodesk.Common.Exceptions;
using Melvitia.Core;
using Melvitia.Core.Drive;
using Melvitia.Common.Contracts.FileSystem.Common;
using FileInfo = System.IO.FileInfo;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.API.Internal.FileService
{
	internal class LockFiles : ILockFiles
	{
		private readonly IResponseFactory _responseFactory;
		private readonly IDriveSelector _driveSelector;
		private readonly IRemoteFileSystemResolver _remoteFileSystemResolver;
		private readonly IWriteOnlyCustomPropertyManager _propertyManager;

		public LockFiles(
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

		public async Task<ILockFilesResponse> ExecuteAsync(ILockFilesRequest request)
		{
			Autodesk.Extensions.Check.IsNotNull(request, nameof(request));

			var results = new List<Contracts.FileService.Models.IFileOperationResult>();

			// An empty request gives a response with an empty result list.
			if (!request.FilePaths.Any())
			{
				return _responseFactory.CreateLockFilesResponse(results);
			}

			foreach (var filePath in request.FilePaths)
			{
				// Each file is awaited before the next starts, so results keep the order of the
				// request's paths.
				var result = await LockSingleFileAsync(filePath).ConfigureAwait(false);
				results.Add(result);
			}

			return _responseFactory.CreateLockFilesResponse(results);
		}

		private async Task<Contracts.FileService.Models.IFileOperationResult> LockSingleFileAsync(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				return _responseFactory.CreateFileOperationResult(filePath, false, "Invalid file path");
			}

			var fileInfo = new FileInfo(filePath);
			// Directories fail this check as well, because FileInfo.Exists is false for them.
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
			
			// The remote lock needs the file id, which comes only from this extended-info entry,
			// so files missing from it fail here.
			if (fileInfoDictionary.Count == 0 || !fileInfoDictionary.TryGetValue(fileSystemPath, out var extendedFileInfo))
			{
				return _responseFactory.CreateFileOperationResult(filePath, false, "File information not found in Desktop Connector database");
			}

			// The remote file system is chosen by the drive's configured type, so files on
			// different drives may go to different back ends.
			var fileSystem = _remoteFileSystemResolver.GetRemoteFileSystem(drive.Settings.DriveType);
			var executionContext = new ExecutionContext();

			var lockFileResponse = await fileSystem.LockFileAsync(
				executionContext,
				extendedFileInfo.FileId,
				System.Threading.CancellationToken.None).ConfigureAwait(false);

			// The property is updated only after the remote lock returns, using the lock state the
			// server reports.
			await RefreshShellIconAsync(fileSystemPath, lockFileResponse).ConfigureAwait(false);

			// Success means both awaited calls returned without throwing; nothing in the lock
			// response is checked beyond its lock information.
			return _responseFactory.CreateFileOperationResult(filePath, true, null);
		}

		private async Task RefreshShellIconAsync(
			Autodesk.Common.IO.FileSystemPath fileSystemPath,
			Melvitia.RemoteFileSystem.Contracts.Responses.SingleFileResponse response)
		{
			await _propertyManager.SetLockStatusPropertyAsync(
				fileSystemPath,
				response.ResultFile.LockInformation).ConfigureAwait(false);
		}
	}
}
