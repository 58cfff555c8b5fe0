namespace Melvitia.API.Internal.Contracts.FileService.Models
{
    public enum FileStatus
    {
        Inaccessible,
        Unmanaged,
        TrackedByDc,
    }
}
