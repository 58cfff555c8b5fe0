namespace Melvitia.API.Internal.Contracts.FileService.Models
{
    public enum FileLockStatus
    {
        Unlocked,
        LockedByUser,
        LockedBySomeone,
        WasLockedByUser,
        WasLockedBySomeone,
    }
}
