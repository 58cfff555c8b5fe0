/*
 * Routes drive mount and dismount requests either to a shell mounter or to a virtual file system
 * mounter, depending on each drive's VirtualFileSystemType. Requests that arrive before
 * ConnectToShellAsync supplies both mounters, or that ask not to mount immediately, are queued per
 * drive id and replayed by MountDriveConfigurationsAsync. A per-drive table of mounted state drops
 * requests that would not change anything, and a refresh flag limits Explorer namespace refreshes
 * to times after a change. Each successful virtual mount gets an error handler and an analytics
 * object, which are disposed when the drive is dismounted. Mount failures reported as
 * MountedDriveScopeCreatedException, and dismount failures from the virtual mounter, are raised as
 * events rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Common.Exceptions;

using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.Shell.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.Applications.Tray.ShellBoost
{
    internal sealed class DriveMounterBridge : Melvitia.Common.Contracts.Interfaces.IDriveMounter, IDriveMounterBridge, IDisposable
    {
        /// <summary>
        /// Stays null until ConnectToShellAsync runs; a null here is what UpdateDriveAsync and
        /// RefreshAllDrives use to tell that the bridge is not connected yet.
        /// </summary>
        private Melvitia.Common.Contracts.Shell.Interfaces.IDriveMounter _shellMounter;

        /// <summary>
        /// Set together with _shellMounter in ConnectToShellAsync, so both are null or both are
        /// set.
        /// </summary>
        private Melvitia.VirtualFileSystem.Contracts.IVirtualFileSystemMounter _virtualFileSystemMounter;

        private readonly VirtualFileSystem.Contracts.IRegistrar _registrar;
        private readonly IMelvitiaRegistry _melvitiaRegistry;
        private readonly IDriveErrorHandlerFactory _driveErrorHandlerFactory;
        private readonly IDriveAnalyticsFactory _driveAnalyticsFactory;
        private readonly ILogger _logger;

        /// <summary>
        /// Occurs when a drive failed to mount.
        /// </summary>
        public event Action<IDriveMountFailedEventArgs> DriveMountFailed;

        /// <summary>
        /// Occurs when a drive failed to unmount.
        /// </summary>
        public event Action<Exception> DriveUnmountFailed;

        /// <summary>
        /// Throws through GetNonNullOrThrow if read before ConnectToShellAsync, so only code paths
        /// reached after connection may use it.
        /// </summary>
        private Melvitia.Common.Contracts.Shell.Interfaces.IDriveMounter ShellMounter
        {
            get
            {
                return _shellMounter.GetNonNullOrThrow(nameof(_shellMounter));
            }
        }

        /// <summary>
        /// Same guard as ShellMounter, for the virtual file system mounter.
        /// </summary>
        private Melvitia.VirtualFileSystem.Contracts.IVirtualFileSystemMounter VirtualFileSystemMounter
        {
            get
            {
                return _virtualFileSystemMounter.GetNonNullOrThrow(nameof(_virtualFileSystemMounter));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveMounterBridge"/> class.
        /// </summary>
        public DriveMounterBridge(VirtualFileSystem.Contracts.IRegistrar registrar,
            IMelvitiaRegistry melvitiaRegistry,
            IDriveErrorHandlerFactory driveErrorHandlerFactory,
            IDriveAnalyticsFactory driveAnalyticsFactory,
            ILogger logger)
        {
            // The logger is the only dependency that is not checked.
            Check.IsNotNull(registrar, nameof(registrar));
            Check.IsNotNull(melvitiaRegistry, nameof(melvitiaRegistry));
            Check.IsNotNull(driveErrorHandlerFactory, nameof(driveErrorHandlerFactory));
            Check.IsNotNull(driveAnalyticsFactory, nameof(driveAnalyticsFactory));

            _registrar = registrar;
            _melvitiaRegistry = melvitiaRegistry;
            _driveErrorHandlerFactory = driveErrorHandlerFactory;
            _driveAnalyticsFactory = driveAnalyticsFactory;
            _logger = logger;
            _melvitiaRegistry.SetMelvitiaWorkspacePaths(Array.Empty<string>()); // reset workspace paths from the registry, Clear to clenup old versions
        }

        /// <summary>
        /// Connect to the shell mounter when it is ready.
        /// </summary>
        /// <param name="shellMounter">The actual shell mounter object.</param>
        public async Task ConnectToShellAsync(Common.Contracts.Shell.Interfaces.IDriveMounter shellMounter, 
            VirtualFileSystem.Contracts.IVirtualFileSystemMounter virtualFileSystemMounter)
        {
            // Both mounters are checked before either field is assigned, so a failed check leaves
            // the bridge unconnected.
            Check.IsNotNull(shellMounter, nameof(shellMounter));
            Check.IsNotNull(virtualFileSystemMounter, nameof(virtualFileSystemMounter));
            _shellMounter = shellMounter;
            _virtualFileSystemMounter = virtualFileSystemMounter;
            // Subscribing before the replay below means dismount failures raised during the replay
            // already reach DriveUnmountFailed.
            _virtualFileSystemMounter.DriveDismountingFailed += OnDriveDismountingFailed;

            await MountDriveConfigurationsAsync()
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Validation happens in the DriveMountInstructions constructor, so a null name, type, id,
        /// workspace or icon throws here even when the request would only be queued.
        /// </summary>
        public async Task MountDriveAsync(string driveName, FolderPath workspaceLocation, FilePath driveIconPath, Guid driveId, string driveType, string immutableUniqueId, bool mountImmediately, Melvitia.Common.Contracts.FileSystem.Common.VirtualFileSystemType virtualFileSystemType)
        {
            DriveMountInstructions instructions = new DriveMountInstructions(true, driveName, driveType, immutableUniqueId, workspaceLocation, driveIconPath, driveId, false, virtualFileSystemType);
            await UpdateDriveAsync(instructions, mountImmediately)
                .ConfigureAwait(false);
        }

        public async Task MountDriveConfigurationsAsync()
        {
            // Drives should not move from Mounted to Dismounted
            foreach (var instructions in _initialInstructionsById.Values)
            {
                // Replays in dictionary order; UpdateDriveImplAsync still drops any instruction
                // that would not change the drive's recorded state.
                await UpdateDriveImplAsync(instructions)
                    .ConfigureAwait(false);
            }

            RefreshAllDrives();
            // The queue is cleared only after every replay and the refresh have finished, so if an
            // instruction throws, the remaining ones stay queued.
            _initialInstructionsById.Clear();
        }

        public async Task DismountDriveAsync(Guid driveId, Melvitia.Common.Contracts.FileSystem.Common.VirtualFileSystemType virtualFileSystemType, bool sessionEnding = false)
        {
            // A dismount carries no name, paths or type strings, only the id, the session-ending
            // flag and which mounter to use.
            var instructions = new DriveMountInstructions(false, driveId, sessionEnding, virtualFileSystemType);
            // Always asks for immediate handling, so a dismount is queued only while the bridge is
            // not connected.
            await UpdateDriveAsync(instructions, true)
                .ConfigureAwait(false);
        }

        public void Reset(Guid driveId)
        {
            // Does nothing before the shell mounter is connected.
            _shellMounter?.Reset(driveId);
        }

        /// <summary>
        /// Holds at most one pending instruction per drive id until MountDriveConfigurationsAsync
        /// replays and clears it.
        /// </summary>
        private readonly Dictionary<Guid, DriveMountInstructions> _initialInstructionsById
            = new Dictionary<Guid, DriveMountInstructions>();

        private async Task UpdateDriveAsync(DriveMountInstructions instructions, bool mountImmediately)
        {
            // Checking only _shellMounter is enough because ConnectToShellAsync assigns both
            // mounters together.
            if (_shellMounter is null || !mountImmediately)
            {
                AddInitialInstructions(instructions);
            }
            else
            {
                await UpdateDriveImplAsync(instructions)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Merges a new pending instruction with any pending one for the same drive, for example:
        /// pending mount then dismount removes the entry; pending dismount then mount replaces it
        /// with the mount; mount then mount keeps the first one, even if its name or paths differ.
        /// </summary>
        private void AddInitialInstructions(DriveMountInstructions instructions)
        {
            var guid = instructions.DriveId;
            if (_initialInstructionsById.TryGetValue(guid, out var existingInstructions))
            {
                // Duplicate
                if (existingInstructions.ShouldMount == instructions.ShouldMount)
                {
                    return;
                }

                // There are already DriveMountInstructions which will mount this drive.
                if (existingInstructions.ShouldMount && !instructions.ShouldMount)
                {
                    _initialInstructionsById.Remove(guid);
                    return;
                }
            }

            // Reached when no instruction is pending for the drive or when a mount replaces a
            // pending dismount.
            _initialInstructionsById[guid] = instructions;
        }

        /// <summary>
        /// Records, per drive id, whether the last applied instruction mounted (true) or dismounted
        /// (false) it; ids never seen are absent.
        /// </summary>
        private readonly Dictionary<Guid, bool> _mountedDrives
            = new Dictionary<Guid, bool>();

        /// <summary>
        /// Starts true so the first RefreshAllDrives after connecting always refreshes.
        /// </summary>
        private bool _needsRefresh = true;

        private async Task UpdateDriveImplAsync(DriveMountInstructions instructions)
        {
            // We don't want to remount drives that are already mounted. For
            // example, if a drive is already mounted, but instructed again to
            // "DismountOnExit", we should NOT dismount it.            
            if (_mountedDrives.TryGetValue(instructions.DriveId, out var currentlyMounted))
            {
                // For example, a drive recorded as true that receives another mount instruction
                // returns here without calling either mounter or touching the refresh flag.
                if (instructions.ShouldMount == currentlyMounted)
                {
                    return;
                }
            }
            else if (!instructions.ShouldMount)
            {
                // Hasn't been mounted yet, so no reason to dismount or set as "DismountOnExit".
                return;
            }

            if (instructions.ShouldMount)
            {
                // The drive is recorded as mounted before the mount call, so it stays recorded as
                // mounted even when the virtual mount then fails and is reported through
                // DriveMountFailed.
                _mountedDrives[instructions.DriveId] = true;

                var workspaceLocation = instructions.WorkspaceLocation.GetNonNullOrThrow(nameof(instructions.WorkspaceLocation), nameof(UpdateDriveImplAsync));
                // The workspace path is stored in the registry for both mounter kinds, before
                // either mount call is made.
                AddWorkspaceToRegistry(workspaceLocation);

                // Is new Vfs, use Vfs Mounter
                if (instructions.VirtualFileSystemType != VirtualFileSystemType.Shell)
                {
                    // Only MountedDriveScopeCreatedException is turned into an event; any other
                    // exception from the virtual mount propagates to the caller.
                    await TryMountVirtualDriveAsync(instructions)
                        .ConfigureAwait(false);
                }
                else
                {
                    //ShellMounter currently checks for a root directory to determine whether to show the Shell Hosted Item Workspace. If the folder does exist the workspace will be hidden.
                    //If we were to fix this bug, when ShellMounter.MountDrive(...) is called for existing items vs new items it will unhide the workspace.
                    ShellMounter.MountDrive(instructions.DriveName, instructions.WorkspaceLocation, instructions.DriveIconPath, instructions.DriveId);
                }
            }
            else
            {
                // The error handler and analytics are disposed before the mounter is asked to
                // unmount, so they do not see the dismount.
                RemoveDriveData(instructions);

                _mountedDrives[instructions.DriveId] = false;

                if (instructions.VirtualFileSystemType == VirtualFileSystemType.Shell)
                {
                    ShellMounter.DismountDrive(instructions.DriveId, instructions.SessionEnding);
                }
                else
                {
                    await VirtualFileSystemMounter.UnMountAsync(instructions.DriveId)
                        .ConfigureAwait(false);
                }
            }

            // Any applied change, mount or dismount, marks the namespace for the next
            // RefreshAllDrives.
            _needsRefresh = true;
        }

        private void RemoveDriveData(DriveMountInstructions instructions)
        {
            // Removes the drive's lifetime data, if there is any, and disposes it; shell-mounted
            // drives never have an entry, so this does nothing for them.
            _driveData.TryRemove(instructions.DriveId)?.Dispose();
        }

        private async Task TryMountVirtualDriveAsync(DriveMountInstructions instructions)
        {
            try
            {
                await MountVirtualDriveAsync(instructions)
                    .ConfigureAwait(false);
            }
            catch (Melvitia.VirtualFileSystem.Contracts.MountedDriveScopeCreatedException ex)
            {
                // The exception is consumed here; callers of UpdateDriveImplAsync see only the
                // event.
                FireEventForMountedDriveScopeCreatedException(ex);
            }
        }

        private void FireEventForMountedDriveScopeCreatedException(Melvitia.VirtualFileSystem.Contracts.MountedDriveScopeCreatedException ex)
        {
            // Patterns are tested from top to bottom and the first match wins, so a more specific
            // registration failure must stay above the general UnableToRegisterDriveException
            // case.
            switch (ex.InnerException)
            {
                case Melvitia.Common.Contracts.FileSystem.Common.UnableToRegisterDriveNotEmptyException notEmptyException:
                    FireDriveMountFailedDriveNotEmpty(notEmptyException.DrivePath);
                    break;
                case Melvitia.Common.Contracts.FileSystem.Common.UnableToRegisterDriveUnexpectedItemsException unexpectedItemsException:
                    FireDriveMountFailedForUnexpectedItems(unexpectedItemsException.UnexpectedItems);
                    break;
                case Melvitia.Common.Contracts.FileSystem.Common.UnableToRegisterDriveException _:
                    FireDriveMountFailedUnableToRegisterDriveEvent();
                    break;
                case Melvitia.Common.Contracts.FileSystem.Common.UnableToUnregisterDriveException unableToUnregisterDriveException:
                    // An unregister failure found while mounting is reported on
                    // DriveUnmountFailed, not on DriveMountFailed.
                    FireDriveUnmountFailedEvent(unableToUnregisterDriveException);
                    break;
                default:
                    // Any other inner exception, including a null one, becomes plain
                    // DriveMountFailedEventArgs with no details.
                    FireDriveMountFailedEvent();
                    break;
            }
        }

        private void FireDriveMountFailedEvent()
        {
            var eventArgs = new DriveMountFailedEventArgs();
            FireDriveMountFailedEvent(eventArgs);
        }

        private void FireDriveMountFailedEvent(Melvitia.Common.Contracts.Interfaces.IDriveMountFailedEventArgs eventArgs)
        {
            // Handlers run on the calling thread; with no subscribers the failure is dropped.
            DriveMountFailed?.Invoke(eventArgs);
        }

        private void FireDriveMountFailedUnableToRegisterDriveEvent()
        {
            var eventArgs = new DriveMountFailedUnableToRegisterDriveArgs();
            FireDriveMountFailedEvent(eventArgs);
        }

        public void RefreshAllDrives()
        {
            // Before connection there is nothing to refresh, and the flag is left set so the first
            // connected refresh still runs.
            if (_shellMounter is null)
            {
                return;
            }

            if (!_needsRefresh)
            {
                return;
            }

            try
            {
                _shellMounter.RefreshAllDrives();
            }
            catch (Win32Exception ex)
            {
                // The Win32Exception is logged at trace level and not rethrown.
                _logger.Log(LogType.Trace, new[] { "ShellNamespace" }, null, ex, "Explorer namespace refresh failed; skipping this refresh. Drives remain mounted and syncing.");
                // Returning before the flag is cleared means the next call tries the refresh
                // again.
                return;
            }

            _needsRefresh = false;
        }

        public Task<bool> PreviousMountExistsAsync(FolderPath workspaceLocation)
        {
            Autodesk.Extensions.Check.IsNotNull(workspaceLocation, nameof(workspaceLocation));

            // Answers from the registrar's record of the path, not from the drives this bridge has
            // mounted.
            return _registrar.IsRegisteredPathAsync(workspaceLocation);
        }

        /// <summary>
        /// Immutable record of one mount or dismount request, used both in the pending queue and
        /// when applying a request.
        /// </summary>
        internal sealed class DriveMountInstructions
        {
            /// <summary>
            /// Dismount form: every mount-only field is null, which the main constructor allows
            /// because shouldMount is false.
            /// </summary>
            public DriveMountInstructions(bool shouldMount, Guid driveId, bool sessionEnding, VirtualFileSystemType virtualFileSystemType)
                : this(shouldMount, null, null, null, null, null, driveId, sessionEnding, virtualFileSystemType)
            { }

            public DriveMountInstructions(bool shouldMount, string driveName, string driveType, string immutableUniqueId, FolderPath workspaceLocation, FilePath driveIconPath, Guid driveId, bool sessionEnding, VirtualFileSystemType virtualFileSystemType)
            {
                if (shouldMount)
                {
                    // For a mount, each of the five mount fields must be non-null or construction
                    // throws; for a dismount they are not checked.
                    driveName.GetNonNullOrThrow(nameof(driveName));
                    driveType.GetNonNullOrThrow(nameof(driveType));
                    immutableUniqueId.GetNonNullOrThrow(nameof(immutableUniqueId));
                    workspaceLocation.GetNonNullOrThrow(nameof(workspaceLocation));
                    driveIconPath.GetNonNullOrThrow(nameof(driveIconPath));
                }

                ShouldMount = shouldMount;
                DriveName = driveName;
                DriveType = driveType;
                ImmutableUniqueId = immutableUniqueId;
                WorkspaceLocation = workspaceLocation;
                DriveIconPath = driveIconPath;
                DriveId = driveId;
                SessionEnding = sessionEnding;
                VirtualFileSystemType = virtualFileSystemType;
            }

            /// <summary>
            /// Lets nullable analysis treat the five mount fields as non-null wherever ShouldMount
            /// has been tested as true.
            /// </summary>
            [MemberNotNullWhen(true, 
                nameof(DriveName),
                nameof(DriveType),
                nameof(ImmutableUniqueId),
                nameof(WorkspaceLocation),
                nameof(DriveIconPath))]
            public bool ShouldMount { get; }
            public string DriveName { get; }
            public string DriveType { get; }
            public string ImmutableUniqueId { get; }
            public FolderPath WorkspaceLocation { get; }
            public FilePath DriveIconPath { get; }
            public Guid DriveId { get; }
            /// <summary>
            /// Only dismount requests made through DismountDriveAsync can set this to true; it is
            /// passed to the shell mounter's dismount.
            /// </summary>
            public bool SessionEnding { get; }
            public VirtualFileSystemType VirtualFileSystemType { get; }
        }

        private void AddWorkspaceToRegistry(FolderPath workspacePath)
        {
            // Reads the current registry list into a set, so duplicate entries in the registry
            // collapse and the write below stores each path once.
            var workspacePathsSet = new HashSet<string>(_melvitiaRegistry.GetMelvitiaWorkspacePaths());

            if (!workspacePathsSet.Contains(workspacePath.Value))
            {
                workspacePathsSet.Add(workspacePath);
                // The registry is written only when the path is new; the order of the stored paths
                // follows the HashSet.
                _melvitiaRegistry.SetMelvitiaWorkspacePaths(workspacePathsSet);
            }
        }

        /// <summary>
        /// Lifetime data per drive id, only for drives mounted through the virtual file system
        /// mounter.
        /// </summary>
        private readonly Dictionary<Guid, DriveLifetimeData> _driveData = new Dictionary<Guid, DriveLifetimeData>();
        /// <summary>
        /// Owns one drive's error handler and analytics object and disposes them together.
        /// </summary>
        private sealed class DriveLifetimeData : IDisposable
        {

            public DriveLifetimeData(IDriveErrorHandler errorHandler, IDriveAnalytics analytics)
            {
                ErrorHandler = errorHandler;
                Analytics = analytics;
            }

            public IDriveErrorHandler ErrorHandler { get; }
            public IDriveAnalytics Analytics { get; }

            public void Dispose()
            {
                // The analytics object is disposed only if disposing the error handler does not
                // throw.
                ErrorHandler.Dispose();
                Analytics.Dispose();
            }
        }
        private async Task MountVirtualDriveAsync(DriveMountInstructions instructions)
        {
            var driveIconPath = instructions.DriveIconPath.GetNonNullOrThrow(nameof(instructions.DriveIconPath), nameof(MountVirtualDriveAsync));
            var driveName = instructions.DriveName.GetNonNullOrThrow(nameof(instructions.DriveName), nameof(MountVirtualDriveAsync));
            var driveType = instructions.DriveType.GetNonNullOrThrow(nameof(instructions.DriveType), nameof(MountVirtualDriveAsync));
            var immutableUniqueId = instructions.ImmutableUniqueId.GetNonNullOrThrow(nameof(instructions.ImmutableUniqueId), nameof(MountVirtualDriveAsync));
            var workspaceLocation = instructions.WorkspaceLocation.GetNonNullOrThrow(nameof(instructions.WorkspaceLocation), nameof(MountVirtualDriveAsync));

            // The error handler and analytics objects are created only after MountAsync returns,
            // so a failed mount leaves no lifetime data behind.
            var mountedDrive = await VirtualFileSystemMounter.MountAsync(driveName: driveName,
                workspaceRootPath: workspaceLocation,
                driveIconPath: driveIconPath,
                driveId: instructions.DriveId,
                driveType: driveType,
                immutableUniqueId: immutableUniqueId,
                virtualFileSystemType: instructions.VirtualFileSystemType);

            var driveErrorHandler = _driveErrorHandlerFactory.CreateErrorHandlerForDrive(mountedDrive);
            var analytics = _driveAnalyticsFactory.CreateAnalyticsForDrive(mountedDrive);

            var lifetimeData = new DriveLifetimeData(driveErrorHandler, analytics);

            // Assignment overwrites any entry already stored for this drive id without disposing
            // it.
            _driveData[instructions.DriveId] = lifetimeData;
        }

        public void Dispose()
        {
            // The handler was attached only in ConnectToShellAsync, so without a connection there
            // is nothing to detach; mounted drives and their lifetime data are left as they are.
            if (_virtualFileSystemMounter != null)
            {
                _virtualFileSystemMounter.DriveDismountingFailed -= OnDriveDismountingFailed;
            }
        }

        private void FireDriveUnmountFailedEvent(Exception ex)
        {
            DriveUnmountFailed?.Invoke(ex);
        }

        private void OnDriveDismountingFailed(object sender, Melvitia.VirtualFileSystem.Contracts.Notifications.DriveFailedEventArgs e)
        {
            // Passes on only the exception; the sender is not used.
            FireDriveUnmountFailedEvent(e.Exception);
        }

        private void FireDriveMountFailedDriveNotEmpty(FolderPath path)
        {
            // Carries the folder path from the exception so handlers can show which folder blocked
            // the mount.
            var eventArgs = new DriveMountFailedDueToFolderNotEmptyArgs(path);
            FireDriveMountFailedEvent(eventArgs);
        }

        private void FireDriveMountFailedForUnexpectedItems(IEnumerable<FileSystemPath> unexpectedItems)
        {
            // Passes the unexpected items on as the exception provided them.
            var eventArgs = new DriveMountFailedDueToUnexpectedItemsArgs(unexpectedItems);
            FireDriveMountFailedEvent(eventArgs);
        }
    }
}
