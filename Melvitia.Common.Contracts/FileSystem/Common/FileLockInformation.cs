using System;

namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>The lock state of a file: who holds it and since when. Two values are equal when all three fields are.</summary>
public sealed class FileLockInformation : IFileLockInformation, IItemAttribute, IEquatable<FileLockInformation>
{
    public static readonly FileLockInformation UnknownLockInformation = new FileLockInformation(FileLockStatus.Unknown, string.Empty, DateTimeOffset.MinValue);

    public static readonly FileLockInformation UnsupportedLockInformation = new FileLockInformation(FileLockStatus.LockingNotSupported, string.Empty, DateTimeOffset.MinValue);

    public static readonly FileLockInformation UnlockedLockInformation = new FileLockInformation(FileLockStatus.Unlocked, string.Empty, DateTimeOffset.MinValue);

    public FileLockInformation(FileLockStatus lockStatus, string? lockOwner, DateTimeOffset lockTime)
    {
        LockStatus = lockStatus;
        LockOwner = lockOwner ?? string.Empty;
        LockTime = lockTime;
    }

    public FileLockStatus LockStatus { get; }

    public string LockOwner { get; }

    public DateTimeOffset LockTime { get; }

    public bool Equals(FileLockInformation? other) =>
        other != null && LockStatus == other.LockStatus && string.Equals(LockOwner, other.LockOwner, StringComparison.Ordinal) && LockTime == other.LockTime;

    public override bool Equals(object? obj) => Equals(obj as FileLockInformation);

    public override int GetHashCode() => ((int)LockStatus * 397) ^ StringComparer.Ordinal.GetHashCode(LockOwner) ^ LockTime.GetHashCode();

    public override string ToString() => $"{LockStatus} {LockOwner} {LockTime:o}";
}
