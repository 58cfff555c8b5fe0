/*
 * Builds sync manipulators by pairing four long-lived services, taken once in the constructor,
 * with the root folder, subscription path, store, local actions and logger passed to each Create
 * call. Create hands all nine values to a new SyncManipulator, so every manipulator it returns
 * shares the same service instances.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Interfaces;
using SyncEngine;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core;

internal sealed class SyncManipulatorFactory : ISyncManipulatorFactory
{
    private readonly IFileSystemOutOfProcess _fileSystemOutOfProcess;
    private readonly IFileSystem _fileSystem;
    private readonly IProcessMethods _process;
    private readonly ISyncOperations _syncOperations;

    public SyncManipulatorFactory(
        IFileSystemOutOfProcess fileSystemOutOfProcess,
        IFileSystem fileSystem,
        IProcessMethods process,
        ISyncOperations syncOperations)
    {
        // Each injected service is checked once here; Create's own arguments are passed on
        // unchecked.
        Check.IsNotNull(fileSystemOutOfProcess, nameof(fileSystemOutOfProcess));
        Check.IsNotNull(fileSystem, nameof(fileSystem));
        Check.IsNotNull(process, nameof(process));
        Check.IsNotNull(syncOperations, nameof(syncOperations));

        _fileSystemOutOfProcess = fileSystemOutOfProcess;
        _fileSystem = fileSystem;
        _process = process;
        _syncOperations = syncOperations;
    }

    public ISyncManipulator Create(
        FileSystemPath rootFolderPath,
        IFolderRelativePath subscriptionPath,
        ISyncStore syncStore,
        ISyncLocalActions syncLocalActions,
        ILogger logger)
    {
        // A fresh manipulator is built on every call and nothing is cached, so two calls with the
        // same arguments give two independent objects.
        return new SyncManipulator(
            rootFolderPath,
            subscriptionPath,
            syncStore,
            _fileSystemOutOfProcess,
            _fileSystem,
            _process,
            syncLocalActions,
            _syncOperations,
            logger);
    }
}
