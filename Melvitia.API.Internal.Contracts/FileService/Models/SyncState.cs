namespace Melvitia.API.Internal.Contracts.FileService.Models
{
    public enum SyncState
    {
        Indeterminate,
        InSync,
        LocalChanges,
        CloudOnly,
    }
}
