using System;
using System.Collections.Generic;
using Melvitia.API.Internal.Contracts.FileService.Models;
using Melvitia.API.Internal.Contracts.FileService.Response;

namespace Melvitia.API.Internal.Contracts.FileService
{
    /// <summary>
    /// Makes the file service's responses, so the handlers don't depend on the wire messages.
    /// </summary>
    public interface IResponseFactory
    {
        ISetPinStatusResponse CreateSetPinStatusResponse(bool success, string message, int processedFileCount, PinStatus status);

        IGetFileInfoResponse CreateGetFileInfoResponse(FileStatus status, IOperatingSystemInfo? operatingSystemInfo, ISyncStatus? syncStatus, IJobStatus? jobStatus, ILockInfo? lockInfo, string? errorMessage);

        IOperatingSystemInfo CreateOperatingSystemInfo(string name, long fileSize);

        IJobStatus CreateJobStatus(string status, string? jobType, string? message);

        ISyncStatus CreateSyncStatus(SyncState state, string? reasonsForNotSyncing);

        ILockInfo CreateLockInfo(FileLockStatus status, string lockedBy, DateTime lockTimeStamp);

        IFileOperationResult CreateFileOperationResult(string filePath, bool success, string? errorMessage);

        ILockFilesResponse CreateLockFilesResponse(IEnumerable<IFileOperationResult> results);

        IUnlockFilesResponse CreateUnlockFilesResponse(IEnumerable<IFileOperationResult> results);

        IFileInfoResult CreateFileInfoResult(string filePath, IGetFileInfoResponse info);

        IGetDirectoryInfoResponse CreateGetDirectoryInfoResponse(IEnumerable<IFileInfoResult> results);
    }
}
