using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf.WellKnownTypes;
using Melvitia.API.Internal.Contracts.FileService;
using Melvitia.API.Internal.Contracts.FileService.Models;
using Melvitia.API.Internal.Contracts.FileService.Response;
using Models = Melvitia.API.Internal.Contracts.FileService.Models;

namespace Melvitia.API.Internal.Proxies.FileService
{
    /// <summary>
    /// Makes the file service's responses as the wire messages, so a handler's answer can be sent
    /// as it is. Absent texts are sent empty.
    /// </summary>
    public sealed class ResponseFactory : IResponseFactory
    {
        public ISetPinStatusResponse CreateSetPinStatusResponse(bool success, string message, int processedFileCount, Models.PinStatus status) =>
            new SetPinStatusResponse { Success = success, Message = message ?? string.Empty, ProcessedFileCount = processedFileCount, Status = status.ToProto() };

        public IGetFileInfoResponse CreateGetFileInfoResponse(Models.FileStatus status, IOperatingSystemInfo? operatingSystemInfo, ISyncStatus? syncStatus, IJobStatus? jobStatus, ILockInfo? lockInfo, string? errorMessage) =>
            new GetFileInfoResponse(status, operatingSystemInfo, syncStatus, jobStatus, lockInfo, errorMessage);

        public IOperatingSystemInfo CreateOperatingSystemInfo(string name, long fileSize) =>
            new OperatingSystemInfo { Name = name ?? string.Empty, FileSize = fileSize };

        public IJobStatus CreateJobStatus(string status, string? jobType, string? message) =>
            new JobStatus { Status = status ?? string.Empty, JobType = jobType ?? string.Empty, Message = message ?? string.Empty };

        public ISyncStatus CreateSyncStatus(Models.SyncState state, string? reasonsForNotSyncing) =>
            new SyncStatus { State = state.ToProto(), ReasonsForNotSyncing = reasonsForNotSyncing ?? string.Empty };

        public ILockInfo CreateLockInfo(Models.FileLockStatus status, string lockedBy, DateTime lockTimeStamp) =>
            new LockInfo { Status = status.ToProto(), LockedBy = lockedBy ?? string.Empty, LockTimeStamp = Timestamp.FromDateTime(lockTimeStamp.ToUniversalTime()) };

        public IFileOperationResult CreateFileOperationResult(string filePath, bool success, string? errorMessage) =>
            new LockFileResult { FilePath = filePath ?? string.Empty, Success = success, ErrorMessage = errorMessage ?? string.Empty };

        public ILockFilesResponse CreateLockFilesResponse(IEnumerable<IFileOperationResult> results)
        {
            var response = new LockFilesResponse();
            response.Results.AddRange(results.Select(ToLockFileResult));
            return response;
        }

        public IUnlockFilesResponse CreateUnlockFilesResponse(IEnumerable<IFileOperationResult> results) =>
            new UnlockFilesResponse(results);

        public IFileInfoResult CreateFileInfoResult(string filePath, IGetFileInfoResponse info) =>
            new FileInfoResult
            {
                FilePath = filePath ?? string.Empty,
                Info = info as GetFileInfoResponse
                    ?? new GetFileInfoResponse(info.Status, info.OperatingSystemInfo, info.SyncStatus, info.JobStatus, info.LockInfo, info.ErrorMessage),
            };

        public IGetDirectoryInfoResponse CreateGetDirectoryInfoResponse(IEnumerable<IFileInfoResult> results) =>
            new GetDirectoryInfoResponse(results);

        private static LockFileResult ToLockFileResult(IFileOperationResult result) =>
            result as LockFileResult
            ?? new LockFileResult { FilePath = result.FilePath ?? string.Empty, Success = result.Success, ErrorMessage = result.ErrorMessage ?? string.Empty };
    }
}
