using Models = Melvitia.API.Internal.Contracts.FileService.Models;

namespace Melvitia.API.Internal.Proxies.FileService
{
    /// <summary>
    /// Maps the wire enums of the file service to the contract enums and back. Wire values that
    /// the contract has no name for map to the nearest contract value (an unknown or ignored sync
    /// state is indeterminate, an unknown or unsupported lock is unlocked), and a lock that was
    /// held before is sent as unlocked.
    /// </summary>
    public static class ContractEnumMapping
    {
        public static Models.PinStatus ToContract(this PinStatus status) =>
            status == PinStatus.AlwaysKeepOnThisDevice ? Models.PinStatus.Pinned : Models.PinStatus.Unpinned;

        public static PinStatus ToProto(this Models.PinStatus status) =>
            status == Models.PinStatus.Pinned ? PinStatus.AlwaysKeepOnThisDevice : PinStatus.FreeUpSpace;

        public static Models.FileStatus ToContract(this FileStatus status) => status switch
        {
            FileStatus.DesktopConnectorFile => Models.FileStatus.TrackedByDc,
            FileStatus.NotADesktopConnectorFile => Models.FileStatus.Unmanaged,
            _ => Models.FileStatus.Inaccessible,
        };

        public static FileStatus ToProto(this Models.FileStatus status) => status switch
        {
            Models.FileStatus.TrackedByDc => FileStatus.DesktopConnectorFile,
            Models.FileStatus.Unmanaged => FileStatus.NotADesktopConnectorFile,
            _ => FileStatus.FileDoesNotExist,
        };

        public static Models.SyncState ToContract(this SyncState state) => state switch
        {
            SyncState.Synced => Models.SyncState.InSync,
            SyncState.UnsyncedLocalChanges => Models.SyncState.LocalChanges,
            SyncState.CloudOnly => Models.SyncState.CloudOnly,
            _ => Models.SyncState.Indeterminate,
        };

        public static SyncState ToProto(this Models.SyncState state) => state switch
        {
            Models.SyncState.InSync => SyncState.Synced,
            Models.SyncState.LocalChanges => SyncState.UnsyncedLocalChanges,
            Models.SyncState.CloudOnly => SyncState.CloudOnly,
            _ => SyncState.Unknown,
        };

        public static Models.FileLockStatus ToContract(this FileLockStatus status) => status switch
        {
            FileLockStatus.LockedByMe => Models.FileLockStatus.LockedByUser,
            FileLockStatus.LockedByAnotherUser => Models.FileLockStatus.LockedBySomeone,
            _ => Models.FileLockStatus.Unlocked,
        };

        public static FileLockStatus ToProto(this Models.FileLockStatus status) => status switch
        {
            Models.FileLockStatus.LockedByUser => FileLockStatus.LockedByMe,
            Models.FileLockStatus.LockedBySomeone => FileLockStatus.LockedByAnotherUser,
            _ => FileLockStatus.Unlocked,
        };
    }
}
