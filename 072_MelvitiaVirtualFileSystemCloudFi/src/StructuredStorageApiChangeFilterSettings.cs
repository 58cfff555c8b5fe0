using Autodesk.Extensions;
using Melvitia.VirtualFileSystem.Contracts;
using System;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <inheritdoc/>
    internal class StructuredStorageApiChangeFilterSettings : global::CloudFileApi.IStructuredStorageApiChangeFilterSettings
    {
        // readonly because this class is a wrapper around the virtual file system settings
        private readonly IVirtualFileSystemSettings _virtualFileSystemSettings;

        /// <inheritdoc cref="StructuredStorageApiChangeFilterSettings"/>
        /// <param name="virtualFileSystemSettings"> instance </param>
        public StructuredStorageApiChangeFilterSettings(IVirtualFileSystemSettings virtualFileSystemSettings)
        {
            // Null is rejected here so a missing settings object fails at construction rather than
            // on the first read of LastModifiedConstraint.
            Check.IsNotNull(virtualFileSystemSettings, nameof(virtualFileSystemSettings));

            // Holds the settings instance itself, so LastModifiedConstraint reflects its current
            // value on every read.
            _virtualFileSystemSettings = virtualFileSystemSettings;
        }

        /// <inheritdoc/>
        public TimeSpan LastModifiedConstraint => _virtualFileSystemSettings.LastModifiedConstraint;
    }
}
