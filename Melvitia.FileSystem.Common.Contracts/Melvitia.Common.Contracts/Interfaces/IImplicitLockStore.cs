using System;
using System.Collections.Generic;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IImplicitLockStore
{
    void Add(ImplicitLockEntry entry);

    void Remove(FileSystemId id);

    IReadOnlyList<ImplicitLockEntry> GetAll();

    void RecordUnlockAttempt(FileSystemId id, DateTime attemptUtc);
}
