using Autodesk.Extensions;
using Melvitia.Common.Utilities.IO;
using Melvitia.Core.JobProcessor;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Core.Troubleshooting.LocalScan
{
    /// <summary>
    /// An implementation of <see cref="IScanTroubleshootingCategoryFactory"/>.
    /// </summary>
    public sealed class ScanTroubleshootingCategoryFactory: IScanTroubleshootingCategoryFactory
    {
        /// <summary>
        /// Each category gets its own watcher from this factory.
        /// </summary>
        private readonly IFileSystemWatcherExFactory _fsWatcherFactory;
        private readonly IJobProcessor _jobProcessor;

        /// <summary>
        /// Constructs an instance of the class.
        /// </summary>
        /// <param name="fsWatcherFactory">Dependency that provides file system watcher instances.</param>
        /// <param name="jobProcessor">Provides access to active jobs.</param>
        public ScanTroubleshootingCategoryFactory(IFileSystemWatcherExFactory fsWatcherFactory,
            IJobProcessor jobProcessor)
        {
            Check.IsNotNull(fsWatcherFactory, nameof(fsWatcherFactory));
            Check.IsNotNull(jobProcessor, nameof(jobProcessor));
            _fsWatcherFactory = fsWatcherFactory;
            _jobProcessor = jobProcessor;
        }

        /// <inheritdoc />
        public IScanTroubleshootingCategory Create(IMountedDrive drive, IWorkspaceScanResult scan)
        {
            // A new watching category is made on every call, and the caller has to dispose it.
            return new ScanTroubleshootingCategory(drive, scan, _fsWatcherFactory, _jobProcessor);
        }
    }
}
