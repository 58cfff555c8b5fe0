namespace Melvitia.Common.Contracts.Currency;

/// <summary>
/// Why a remote change could not be applied on disk. The mappers (077, 080) and the readers (080's activity log, 093's
/// cloud-updates page) name some reasons differently; the names of one reason share one value.
/// </summary>
public enum RemoteToLocalExceptionType
{
    /// <summary>No exception: the change was not attempted yet.</summary>
    None,
    NotAttempted = None,
    /// <summary>An item of that name is already on disk where the change puts one.</summary>
    PathCollision,
    NameConflict = PathCollision,
    CantApplyRemoteChangeBecauseScanPendingException,
    ScanPending = CantApplyRemoteChangeBecauseScanPendingException,
    Unknown,
    /// <summary>Another program holds the file open.</summary>
    Busy,
    FileOpen = Busy,
    SharingViolation = Busy,
    /// <summary>The name is not allowed on disk.</summary>
    IllegalName,
    InvalidName = IllegalName,
    FileConvention = IllegalName,
    /// <summary>The item on disk is not (or no longer) the cloud's placeholder: it holds local changes not yet sent.</summary>
    NotAVirtualFile,
    UnappliedLocalChanges = NotAVirtualFile,
    LocalChanges = NotAVirtualFile,
}
