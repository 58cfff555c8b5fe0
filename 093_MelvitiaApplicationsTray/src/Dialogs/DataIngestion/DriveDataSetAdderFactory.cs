/*
 * Creates DriveDataSetAdder instances bound to one mounted drive, which is either given directly
 * or looked up from a target folder through the drive selector. The shared services are injected
 * once and handed to every adder, while the drive is the only per-call input. Also defines a small
 * value type that reports progress as finished and total bytes.
 */
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Core.Drive;
using Melvitia.VirtualFileSystem.Contracts;
using Autodesk.Common.IO;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class DriveDataSetAdderFactory : IDriveDataSetAdderFactory
    {
        private readonly IDriveSelector _driveSelector;
        private readonly ISourcePathToDestinationPathComputerFactory _sourcePathToDestinationpathComputerFactory;
        private readonly IFileSystem _fileSystem;
        private readonly IFileSystemUtils _fileSystemUtils;
        private readonly ILocalReferenceUpdater _localReferenceUpdater;
        private readonly IDriveDataSetAdderConfiguration _configuration;

        public DriveDataSetAdderFactory(
            IDriveSelector driveSelector,
            ISourcePathToDestinationPathComputerFactory sourcePathToDestinationpathComputerFactory,
            IFileSystem fileSystem,
            IFileSystemUtils fileSystemUtils,
            ILocalReferenceUpdater localReferenceUpdater,
            IDriveDataSetAdderConfiguration configuration)
        {
            _driveSelector = driveSelector;
            _sourcePathToDestinationpathComputerFactory = sourcePathToDestinationpathComputerFactory;
            _fileSystem = fileSystem;
            _fileSystemUtils = fileSystemUtils;
            _localReferenceUpdater = localReferenceUpdater;
            _configuration = configuration;
        }

        public IDriveDataSetAdder CreateDataSetAdder(IMountedDrive drive)
        {
            return new DriveDataSetAdder(
                drive,
                _sourcePathToDestinationpathComputerFactory,
                _fileSystem,
                _fileSystemUtils,
                _localReferenceUpdater,
                _configuration);
        }

        /// <summary>
        /// Finds the drive that holds targetPath and then delegates to the overload above. Whatever
        /// the selector returns, including a null result, is passed on without a check.
        /// </summary>
        public IDriveDataSetAdder CreateDataSetAdder(FolderPath targetPath)
        {
            var drive = _driveSelector.FindDriveByPath(targetPath);
            return CreateDataSetAdder(drive);
        }
    }

    /// <summary>
    /// Both properties are get-only, so each value records one moment of progress and a new value
    /// is made for each update.
    /// </summary>
    public struct DriveDataSetProgress
    {
        public long NumberOfFinishedBytes { get; }
        public long TotalBytes { get; }

        public DriveDataSetProgress(
            long numberOfFinishedBytes,
            long totalBytes)
        {
            NumberOfFinishedBytes = numberOfFinishedBytes;
            TotalBytes = totalBytes;
        }
    }
}
