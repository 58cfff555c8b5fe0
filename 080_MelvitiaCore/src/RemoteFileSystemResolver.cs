using Autodesk.Extensions;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using Melvitia.Common.Utilities.DependencyInjection;

namespace Melvitia.Core
{
    /// <summary>
    /// Resolves the remote file system for a drive type and checks that it is enabled.
    /// </summary>
    public sealed class RemoteFileSystemResolver : IRemoteFileSystemResolver
    {
        private readonly IDriveTypeServiceSelector<IRemoteFileSystem> remoteFileSystemSelector;

        public RemoteFileSystemResolver(IDriveTypeServiceSelector<IRemoteFileSystem> remoteFileSystemSelector)
        {
            this.remoteFileSystemSelector = remoteFileSystemSelector ?? throw new ArgumentNullException(nameof(remoteFileSystemSelector));
        }


        // Resolves remote file system and checks it is enabled
        public IRemoteFileSystem GetRemoteFileSystem(string remoteFileSystemType)
        {
            // The selector's result is used without a null check, so a selector that returns null
            // for an unknown type fails here with a NullReferenceException.
            IRemoteFileSystem fileSystem = this.remoteFileSystemSelector.Select(remoteFileSystemType);
            // A disabled file system is refused rather than returned, so callers never receive one
            // they cannot use.
            if (!fileSystem.IsEnabled)
            {
                throw new InvalidOperationException($"The requested remote file system type '{remoteFileSystemType}' is not enabled.");
            }

            return fileSystem;
        }
    }
}
