/*
 * Holds the configuration for one drive. VirtualFileSystemMounter resolves this from a new service
 * scope and calls Initialize before resolving the drive. Reading Configuration before Initialize
 * throws.
 */
using Autodesk.Common.Exceptions;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.VirtualFileSystem.Contracts;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Melvitia.Core.Drive
{
    internal sealed class VirtualFileSystemConfigurationInitializer
    {
        private VirtualFileSystemConfiguration? _configuration;
        public VirtualFileSystemConfiguration Configuration => _configuration.GetNonNullOrThrow(nameof(_configuration), nameof(Configuration));

        /// <summary>
        /// MemberNotNull tells nullable analysis that _configuration is set after the call. Calling
        /// Initialize again replaces the earlier configuration.
        /// </summary>
        [MemberNotNull(nameof(_configuration))]
        public void Initialize(Guid driveId, string displayName, FolderPath workspaceLocation, FilePath driveIconPath, string driveType, string immutableUniqueId, VirtualFileSystemType virtualFileSystemType)
            => _configuration = new VirtualFileSystemConfiguration(driveId, displayName, workspaceLocation, driveIconPath, driveType, immutableUniqueId, virtualFileSystemType);
    }
}
