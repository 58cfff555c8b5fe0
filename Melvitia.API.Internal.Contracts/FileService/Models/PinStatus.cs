namespace Melvitia.API.Internal.Contracts.FileService.Models
{
    public enum PinStatus
    {
        Unpinned,
        Pinned,
    }
}
