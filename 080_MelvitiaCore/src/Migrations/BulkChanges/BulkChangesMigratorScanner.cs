/*
 * Decides whether a project folder holds more unsynced files than a threshold. It walks every file
 * under the root and skips files whose placeholder a temporary sync checker reports as synced, as
 * well as files the sync filter excludes. It counts the rest and stops as soon as the count passes
 * the threshold. A missing root counts as not exceeding it.
 */
using System.IO;
using Autodesk.Common.Logging;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Core.Filter;
using Melvitia.VirtualFileSystem.Contracts;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core.Migrations.BulkChanges
{
    internal sealed class BulkChangesMigratorScanner : IBulkChangesMigratorScanner
    {
        public BulkChangesMigratorScanner(
            IFileSystem fileSystem,
            ISyncFilter syncFilter,
            ISyncCheckerWithTempSyncRootFactory syncCheckerWithTempSyncRootFactory,
            ILogger logger)
        {
            Check.IsNotNull(fileSystem, nameof(fileSystem));
            Check.IsNotNull(fileSystem, nameof(syncFilter));
            Check.IsNotNull(syncCheckerWithTempSyncRootFactory, nameof(syncCheckerWithTempSyncRootFactory));
            Check.IsNotNull(logger, nameof(logger));

            _fileSystem = fileSystem;
            _syncFilter = syncFilter;
            _syncCheckerWithTempSyncRootFactory = syncCheckerWithTempSyncRootFactory;
            // Log lines from this class go through a logger tagged for migration.
            _logger = logger.CreateContextLogger(Tags.Migration);
        }

        public bool CheckProjectExceedsThreshold(FolderPath projectRoot, int threshold)
        {
            projectRoot = projectRoot.GetExtendedFolderPath();
            if (!_fileSystem.DirectoryExists(projectRoot))
            {
                _logger.LogVerbose($"Project root '{projectRoot}' does not exist when checking for bulk changes.");
                return false;
            }

            // The using declaration disposes the checker when the method returns, whether through
            // the early return or at the end of the loop.
            using var syncChecker = _syncCheckerWithTempSyncRootFactory.Create();

            var numberOfUnsyncedFiles = 0;
            foreach (string filePath in _fileSystem.GetDirectoryFiles(projectRoot, "*", SearchOption.AllDirectories))
            {
                var fileFullPath = filePath.ToFilePath();
                if (syncChecker.GetFilePlaceholderSynced(fileFullPath))
                {
                    continue;
                }

                // Only an explicit true skips the file; any other answer from the filter leaves it
                // counted.
                if (_syncFilter.AvoidSync(fileFullPath) == true)
                {
                    continue;
                }

                numberOfUnsyncedFiles += 1;
                // The comparison is strict. With a threshold of 2, the first two unsynced files
                // pass and the third returns true; with a threshold of 0, the first unsynced file
                // returns true.
                if (numberOfUnsyncedFiles <= threshold)
                {
                    continue;
                }

                _logger.LogWarning($"Project root '{projectRoot}' exceeds bulk changes threshold with {numberOfUnsyncedFiles} unsynced changes.");
                return true;
            }

            return false;
        }

        private readonly IFileSystem _fileSystem;
        private readonly ISyncFilter _syncFilter;
        private readonly ISyncCheckerWithTempSyncRootFactory _syncCheckerWithTempSyncRootFactory;
        private readonly ILogger _logger;
    }
}
