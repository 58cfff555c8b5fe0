/*
 * Marks a bulk changes migration as running with a stub file under the local application data
 * folder. StartMigration writes the stub, FinishMigration deletes it if present, and
 * CheckIfMigrationWasInProgress reports whether it exists. A stub still there on the next start
 * therefore means an earlier run never reached FinishMigration.
 */
using System;
using System.IO;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core.Migrations.BulkChanges
{
    /// <summary>This internal class is only used as an implementation for <see cref="IBulkChangesMigratorState"/>.</summary>
    internal class BulkChangesMigratorState : IBulkChangesMigratorState
    {
        public BulkChangesMigratorState(IFileSystem fileSystem)
        {
            Check.IsNotNull(fileSystem, nameof(fileSystem));

            _fileSystem = fileSystem;
        }

        public bool CheckIfMigrationWasInProgress() => _fileSystem.FileExists(StubFilePath);

        public void StartMigration()
        {
            _fileSystem.FileWriteAllText(
                StubFilePath,
                "This file indicates that a bulk changes migration was in progress but did not complete. It would be deleted automatically on successful migration.");
        }

        public void FinishMigration()
        {
            // Checking first makes FinishMigration do nothing when no stub was written.
            if (_fileSystem.FileExists(StubFilePath))
            {
                _fileSystem.FileDelete(StubFilePath);
            }
        }

        /// <summary>
        /// Built once per process. The file name below is a const, a compile-time constant, so its
        /// later declaration does not affect this initializer.
        /// </summary>
        private static readonly FilePath StubFilePath = new FilePath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Autodesk", "Desktop Connector", "Data", BulkChangesMigratorStubFileName).GetExtendedPath());

        private const string BulkChangesMigratorStubFileName = "bulk-changes-migration-in-progress.txt";
        private readonly IFileSystem _fileSystem;
    }
}
