using System;

namespace Melvitia.API.Internal.Contracts.FileService.Models
{
    public interface ILockInfo
    {
        FileLockStatus Status { get; }

        string LockedBy { get; }

        DateTime? LockTimeStamp { get; }
    }
}
