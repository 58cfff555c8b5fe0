using Melvitia.API.Internal.Contracts.FileService.Models;

namespace Melvitia.API.Internal.Proxies.FileService
{
    public sealed partial class SyncStatus : ISyncStatus
    {
        Contracts.FileService.Models.SyncState ISyncStatus.State => State.ToContract();

        string? ISyncStatus.ReasonsForNotSyncing => ReasonsForNotSyncing.Length == 0 ? null : ReasonsForNotSyncing;

        /// <summary>Copies a contract value into a wire message.</summary>
        public static SyncStatus From(ISyncStatus status) =>
            status as SyncStatus ?? new SyncStatus { State = status.State.ToProto(), ReasonsForNotSyncing = status.ReasonsForNotSyncing ?? string.Empty };
    }
}
