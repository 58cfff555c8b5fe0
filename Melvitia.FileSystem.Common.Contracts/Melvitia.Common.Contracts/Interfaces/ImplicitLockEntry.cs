using System;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>A lock the program took on a file for a process that opened it, with the attempts made to release it.</summary>
public sealed class ImplicitLockEntry
{
    public ImplicitLockEntry(FileSystemId fileSystemId, int processId, string? processImagePath, DateTime lockAcquiredUtc, DateTime? lastUnlockAttemptUtc, int unlockAttemptCount)
    {
        FileSystemId = fileSystemId;
        ProcessId = processId;
        ProcessImagePath = processImagePath;
        LockAcquiredUtc = lockAcquiredUtc;
        LastUnlockAttemptUtc = lastUnlockAttemptUtc;
        UnlockAttemptCount = unlockAttemptCount;
    }

    public FileSystemId FileSystemId { get; }

    public int ProcessId { get; }

    public string? ProcessImagePath { get; }

    public DateTime LockAcquiredUtc { get; }

    public DateTime? LastUnlockAttemptUtc { get; }

    public int UnlockAttemptCount { get; }
}
