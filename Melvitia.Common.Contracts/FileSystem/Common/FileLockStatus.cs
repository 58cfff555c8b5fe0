namespace Melvitia.Common.Contracts.FileSystem.Common;

public enum FileLockStatus
{
    // Not locked: the remote file systems produce None, the readers check Unlocked, NotLocked, UnlockedFile, Unlock.
    Unlocked,
    None = Unlocked,
    Unlock = Unlocked,
    UnlockedFile = Unlocked,
    NotLocked = Unlocked,
    // Locked by the signed-in user: produced as LockedBySelf or ReservedByUser, read under the names below.
    LockedByMe,
    Locked = LockedByMe,
    LockedByUser = LockedByMe,
    Owned = LockedByMe,
    LockedByCurrentUser = LockedByMe,
    ReservedByUser = LockedByMe,
    LockedBySelf = LockedByMe,
    // Locked by another user: produced as LockedByOtherUser or ReservedByAnotherUser, read under the names below.
    LockedByOtherUser,
    LockedByOthers = LockedByOtherUser,
    LockedBySomeone = LockedByOtherUser,
    ReadOnlyLockFromOtherUser = LockedByOtherUser,
    OwnedByAnotherUser = LockedByOtherUser,
    LockedBySomeoneElse = LockedByOtherUser,
    ReservedByAnotherUser = LockedByOtherUser,
    LockedByOther = LockedByOtherUser,
    Unknown,
    LockingNotSupported,
    WasLockedByUser,
    WasLockedBySomeone,
}
