using System;
using Google.Protobuf.WellKnownTypes;
using Melvitia.API.Internal.Contracts.FileService.Models;

namespace Melvitia.API.Internal.Proxies.FileService
{
    public sealed partial class LockInfo : ILockInfo
    {
        Contracts.FileService.Models.FileLockStatus ILockInfo.Status => Status.ToContract();

        DateTime? ILockInfo.LockTimeStamp => LockTimeStamp?.ToDateTime();

        /// <summary>Copies a contract value into a wire message; the time is sent as UTC.</summary>
        public static LockInfo From(ILockInfo info) =>
            info as LockInfo ?? new LockInfo
            {
                Status = info.Status.ToProto(),
                LockedBy = info.LockedBy ?? string.Empty,
                LockTimeStamp = info.LockTimeStamp is DateTime time ? Timestamp.FromDateTime(time.ToUniversalTime()) : null,
            };
    }
}
