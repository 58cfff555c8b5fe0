namespace Melvitia.Common.Contracts.Currency;

public enum RemoteToLocalExceptionType
{
    None,
    PathCollision,
    CantApplyRemoteChangeBecauseScanPendingException,
    Unknown,
    NotAttempted,
    FileOpen,
    InvalidName,
    UnappliedLocalChanges,
    ScanPending,
    NameConflict,
    NotAVirtualFile,
    Busy,
    IllegalName,
    SharingViolation,
    FileConvention,
    LocalChanges,
}
