/*
 * Ties a CloudFileApiDrive's lifetime to a mounted-drive service scope. Creating the scope
 * resolves the drive from the scoped provider and initializes it; destroying the scope
 * de-initializes it and drops the reference. Registration, mount and unregister failures are
 * rewrapped as scope-level exceptions, and other exceptions pass through unchanged.
 */
using Autodesk.Common.Exceptions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.VirtualFileSystem.Contracts;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    internal sealed class MountedDriveCloudFileScope : IMountedDriveScope
    {
        private CloudFileApiDrive _cloudFileDrive;

        public async Task ScopeCreatedAsync(IServiceProvider scopedServiceProvider, IMountedDrive drive)
        {
            _cloudFileDrive = scopedServiceProvider.GetService<CloudFileApiDrive>();
            _ = ExceptionUtils.GetNonNullOrThrow(_cloudFileDrive, nameof(_cloudFileDrive), nameof(ScopeCreatedAsync));

            try
            {
                await _cloudFileDrive.InitializeAsync();
            }
            catch (Exception exc) when (exc is RegisterDriveException || exc is DriveMountFailedException)
            {
                throw new MountedDriveScopeCreatedException(exc.Message, exc);
            }
        }

        public void ScopeDestroyed()
        {
            try
            {
                _cloudFileDrive?.DeInitialize();
            }
            catch (UnableToUnregisterDriveException uex)
            {
                throw new MountedDriveScopeDestroyedException(uex.Message, uex);
            }
            finally
            {
                // The field is cleared even when de-initialization throws, so a repeated call, or
                // a call before creation, does nothing.
                _cloudFileDrive = null;
            }
        }

        public int InitializationPriority => 0;
    }
}
