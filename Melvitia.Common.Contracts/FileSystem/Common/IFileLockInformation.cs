using System;

namespace Melvitia.Common.Contracts.FileSystem.Common;

public interface IFileLockInformation : IItemAttribute
{
    FileLockStatus LockStatus { get; }

    string LockOwner { get; }

    DateTimeOffset LockTime { get; }
}
