/*
 * Copies a drive's icon into a shared folder under the common application data folder, names the
 * copy after the drive id, and returns the copy's path.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using System;
using System.IO;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <inheritdoc cref="ISyncRootIconStore"/>
    internal sealed class SyncRootIconStore : ISyncRootIconStore
    {
        private readonly IFileSystem _fileSystem;

        ///<inheritdoc cref="SyncRootIconStore"/>
        public SyncRootIconStore(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        /// <inheritdoc/>
        public FilePath CopyToStableLocation(Guid driveId, FilePath sourceIcon)
        {
            var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                         "Autodesk",
                                         "CDX",
                                         "VirtualFileSystems",
                                         "Icons");
            // The directory is created on every call before copying, so the copy does not depend
            // on an earlier setup step.
            _fileSystem.CreateDirectory(directory);

            // The file name is the drive id plus the source extension; for example, a source
            // ending in .ico gives <driveId>.ico. Each later call for the same drive overwrites
            // that file.
            var destination = new FilePath(Path.Combine(directory, $"{driveId}{Path.GetExtension(sourceIcon)}"));
            _fileSystem.CopyFile(sourceIcon, destination, overWrite: true);

            return destination;
        }
    }
}
