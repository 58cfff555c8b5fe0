using System;
using System.Linq;
using Google.Protobuf;
using Melvitia.API.Internal.Contracts.FileService.Models;
using Melvitia.API.Internal.Contracts.FileService.Request;
using Melvitia.API.Internal.Contracts.FileService.Response;
using Melvitia.API.Internal.Proxies.FileService;
using Xunit;
using Models = Melvitia.API.Internal.Contracts.FileService.Models;

namespace Melvitia.API.Internal.Proxies.FileService.Tests
{
    public class ResponseFactoryTests
    {
        private readonly ResponseFactory _factory = new ResponseFactory();

        [Fact]
        public void File_info_survives_the_wire_and_reads_back_as_contract_values()
        {
            var lockTime = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            var response = _factory.CreateGetFileInfoResponse(
                Models.FileStatus.TrackedByDc,
                _factory.CreateOperatingSystemInfo("a.dwg", 42),
                _factory.CreateSyncStatus(Models.SyncState.LocalChanges, "File has local changes"),
                _factory.CreateJobStatus("No job is queued for this file", null, null),
                _factory.CreateLockInfo(Models.FileLockStatus.LockedBySomeone, "someone", lockTime),
                null);

            IGetFileInfoResponse read = GetFileInfoResponse.Parser.ParseFrom(((GetFileInfoResponse)response).ToByteArray());

            Assert.Equal(Models.FileStatus.TrackedByDc, read.Status);
            Assert.Equal(42, read.OperatingSystemInfo!.FileSize);
            Assert.Equal(Models.SyncState.LocalChanges, read.SyncStatus!.State);
            Assert.Null(read.JobStatus!.JobType);
            Assert.Equal(Models.FileLockStatus.LockedBySomeone, read.LockInfo!.Status);
            Assert.Equal(lockTime, read.LockInfo.LockTimeStamp);
            Assert.Null(read.ErrorMessage);
        }

        [Fact]
        public void A_lock_that_was_held_before_is_sent_as_unlocked()
        {
            var info = _factory.CreateLockInfo(Models.FileLockStatus.WasLockedByUser, "me", DateTime.UtcNow);

            Assert.Equal(FileLockStatus.Unlocked, ((LockInfo)info).Status);
        }

        [Fact]
        public void Pin_status_maps_between_wire_and_contract()
        {
            ISetPinStatusRequest request = new SetPinStatusRequest { Path = "C:\\a", Status = PinStatus.AlwaysKeepOnThisDevice };
            var response = (SetPinStatusResponse)_factory.CreateSetPinStatusResponse(true, "ok", 1, Models.PinStatus.Unpinned);

            Assert.Equal(Models.PinStatus.Pinned, request.Status);
            Assert.Equal(PinStatus.FreeUpSpace, response.Status);
        }

        [Fact]
        public void Directory_info_keeps_each_files_result_in_order()
        {
            var results = new[] { "a.txt", "b.txt" }
                .Select(p => _factory.CreateFileInfoResult(p, _factory.CreateGetFileInfoResponse(Models.FileStatus.Unmanaged, null, null, null, null, null)));

            var response = (GetDirectoryInfoResponse)_factory.CreateGetDirectoryInfoResponse(results);
            IGetDirectoryInfoResponse read = GetDirectoryInfoResponse.Parser.ParseFrom(response.ToByteArray());

            Assert.Equal(new[] { "a.txt", "b.txt" }, read.Results.Select(r => r.FilePath));
            Assert.All(read.Results, r => Assert.Equal(Models.FileStatus.Unmanaged, r.Info.Status));
        }

        [Fact]
        public void The_service_descriptor_resolves_the_messages_of_both_assemblies()
        {
            var method = InternalApiFileService.Descriptor.FindMethodByName("SetPinStatus");

            Assert.Equal(5, InternalApiFileService.Descriptor.Methods.Count);
            Assert.Equal(typeof(SetPinStatusRequest), method.InputType.ClrType);
        }
    }
}
