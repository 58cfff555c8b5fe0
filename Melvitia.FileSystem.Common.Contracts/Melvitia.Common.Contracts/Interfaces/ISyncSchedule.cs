using System;
using System.Threading;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISyncSchedule
{
    FileSystemId SyncFolderId { get; }

    TimeSpan Delay { get; }

    SemaphoreSlim UpdateEvent { get; }
}
