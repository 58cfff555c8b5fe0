namespace Melvitia.Common.Contracts.FileSystem.Common;

public enum FileLockStatus
{
    None,
    Unlocked,
    Locked,
    Unlock,
    LockedByOthers,
    Unknown,
    UnlockedFile,
    LockedByUser,
    LockedBySomeone,
    WasLockedByUser,
    WasLockedBySomeone,
    LockedByMe,
    ReadOnlyLockFromOtherUser,
    LockedByOtherUser,
    Owned,
    OwnedByAnotherUser,
    LockedBySomeoneElse,
    LockedByCurrentUser,
    ReservedByUser,
    ReservedByAnotherUser,
    LockedBySelf,
    NotLocked,
    LockedByOther,
    LockingNotSupported,
}
