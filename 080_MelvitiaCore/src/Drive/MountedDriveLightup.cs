/*
 * For each enabled remote file system, decides whether to mount it as a drive, using the login
 * state, its entitlement answer and whether a previous mount exists. StartAsync must run first: it
 * stores the drive mounter and the workspace parent folder, which the guard properties need, runs
 * one lightup pass, and only then subscribes to login status changes. Each pass holds an async
 * lock, clears the not-entitled record and walks every enabled file system. File systems mounted
 * by this instance are kept in a list, so later passes skip them.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Synchronization;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.Core.Drive
{
    internal sealed class MountedDriveLightup : IMountedDriveLightup
    {
        /// <summary>
        /// Filtered to enabled entries once, in the constructor; ToArray fixes the set, so
        /// IsEnabled is not evaluated again.
        /// </summary>
        private readonly IEnumerable<IRemoteFileSystem> _remoteFileSystems;
        private readonly IAuthenticator _authenticator;
        private readonly IAsyncLock _lightupLock;
        private readonly IEntitledDriveTypes _entitledDriveTypes;

        private IDriveMounter _driveMounter;
        private FolderPath _workspaceParentFolder;
        /// <summary>
        /// Both guard properties throw with the "before StartAsync" message while their backing
        /// field is still null.
        /// </summary>
        private IDriveMounter DriveMounter => _driveMounter.GetNonNullOrThrowWithCustomMessage(nameof(_driveMounter), _errorMessageAccessedBeforeStarted);
        private FolderPath WorkspaceParentFolder => _workspaceParentFolder.GetNonNullOrThrowWithCustomMessage(nameof(_workspaceParentFolder), _errorMessageAccessedBeforeStarted);

        private readonly string _errorMessageAccessedBeforeStarted = $"Unexpected access before calling {nameof(StartAsync)}";
        /// <summary>
        /// Changed only inside a lightup pass, which runs under _lightupLock, so passes never
        /// modify it concurrently.
        /// </summary>
        private readonly List<IRemoteFileSystem> _mountedFileSystems = new List<IRemoteFileSystem>();

        public MountedDriveLightup(
            IEnumerable<IRemoteFileSystem> remoteFileSystems,
            IAuthenticator authenticator,
            ISynchronizationFactory synchronizationFactory,
            IEntitledDriveTypes entitledDriveTypes)
        {
            Check.IsNotNull(remoteFileSystems, nameof(remoteFileSystems));
            Check.IsNotNull(authenticator, nameof(authenticator));
            Check.IsNotNull(synchronizationFactory, nameof(synchronizationFactory));
            Check.IsNotNull(entitledDriveTypes, nameof(entitledDriveTypes));

            _remoteFileSystems = remoteFileSystems.Where(r => r.IsEnabled).ToArray();
            _authenticator = authenticator;
            _lightupLock = synchronizationFactory.CreateAsyncLock();
            _entitledDriveTypes = entitledDriveTypes;
        }

        public async Task StartAsync(IDriveMounter driveMounter, FolderPath workspaceParentFolder, CancellationToken ct)
        {
            Check.IsNotNull(driveMounter, nameof(driveMounter));
            Check.IsNotNull(workspaceParentFolder, nameof(workspaceParentFolder));

            _workspaceParentFolder = workspaceParentFolder;
            _driveMounter = driveMounter;

            await LightupAsync(ct).ConfigureAwait(false);
            // Subscribing after the first pass means the login handler cannot start a pass while
            // the initial one is running.
            _authenticator.LoginStatusChanged += Authenticator_LoginStatusChanged;
        }

        public async Task LightupAsync(CancellationToken ct)
        {
            using (await _lightupLock.LockAsync(ct).ConfigureAwait(false))
            {
                // The not-entitled record is rebuilt on every pass. File systems already mounted
                // are skipped before any entitlement check, so they never reach the record.
                _entitledDriveTypes.Clear();

                // Read once per pass, so every file system in the pass is judged against the same
                // login state.
                bool isAuthenticated = _authenticator.IsAuthenticated();

                foreach (var p in _remoteFileSystems)
                {
                    await LightupAsync(p, isAuthenticated, ct).ConfigureAwait(false);
                }
            }
        }

        private async Task LightupAsync(IRemoteFileSystem rfs, bool isAuthenticated, CancellationToken ct)
        {
            // For example, a parent folder C:\Work and a FolderName of Docs give C:\Work\Docs.
            var workspaceFolder = Path.Combine(WorkspaceParentFolder, rfs.FolderName).ToFolderPath();
            var result = await ShouldMountOrDismountAsync(rfs, workspaceFolder, isAuthenticated, ct).ConfigureAwait(false);

            if (result == MountDecision.Mount)
            {
                await DriveMounter.MountDriveAsync(
                    rfs.DisplayName,
                    workspaceFolder,
                    rfs.IconPath,
                    rfs.DataSourceId,
                    rfs.RemoteFileSystemType,
                    rfs.ImmutableUniqueId,
                    mountImmediately: true,
                    virtualFileSystemType: VirtualFileSystemType.None).ConfigureAwait(false);

                // Recording the mount makes later passes return None for this file system.
                _mountedFileSystems.Add(rfs);
            }
            else if (result == MountDecision.Dismount)
            {
                await DriveMounter.DismountDriveAsync(rfs.DataSourceId, VirtualFileSystemType.None).ConfigureAwait(false);
                _mountedFileSystems.Remove(rfs);
            }
        }

        private async Task<MountDecision> ShouldMountOrDismountAsync(IRemoteFileSystem rfs, FolderPath workspaceFolder, bool isAuthenticated, CancellationToken ct)
        {
            if (_mountedFileSystems.Contains(rfs))
            {
                return MountDecision.None;
            }

            // When the user is logged out no entitlement call is made and the answer stays null.
            // The call itself may also return null.
            var isEntitled = isAuthenticated
                ? await rfs.IsEntitledAsync(new ExecutionContext(), ct).ConfigureAwait(false)
                : null;

            if (isEntitled.HasValue)
            {
                if (!isEntitled.Value)
                {
                    _entitledDriveTypes.AddToNotEntitledList(rfs.RemoteFileSystemType);
                }

                // A definite true mounts the drive. A definite false mounts nothing and has
                // already been recorded as not entitled.
                return isEntitled.Value
                    ? MountDecision.Mount
                    : MountDecision.None;
            }

            // With no entitlement answer, the drive is mounted only if the mounter reports an
            // earlier mount at this workspace folder.
            return await DriveMounter.PreviousMountExistsAsync(workspaceFolder).ConfigureAwait(false)
                ? MountDecision.Mount
                : MountDecision.None;
        }

        /// <summary>
        /// Exceptions from an async void handler cannot be observed by the event raiser, so they
        /// are caught here and traced.
        /// </summary>
        private async void Authenticator_LoginStatusChanged(object sender, EventArgs e)
        {
            try
            {
                // Only a change to logged in starts a pass. A logout runs nothing here.
                if (_authenticator.IsAuthenticated())
                {
                    await LightupAsync(CancellationToken.None).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError($"Drive lightup after login status change failed: {ex}");
            }
        }

        private enum MountDecision
        {
            None,
            Mount,
            Dismount,
        }
    }
}
