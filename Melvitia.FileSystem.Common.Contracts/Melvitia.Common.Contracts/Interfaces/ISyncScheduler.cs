using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISyncScheduler
{
    ISyncSchedule CreateSyncSchedule(string driveType, FileSystemId syncFolderId);

    void DestroySyncSchedule(ISyncSchedule schedule);
}
