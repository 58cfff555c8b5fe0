namespace Melvitia.API.Internal.Contracts.FileService.Models
{
    public interface ISyncStatus
    {
        SyncState State { get; }

        string? ReasonsForNotSyncing { get; }
    }
}
