/*
 * Asynchronously migrates bulk changes under a root folder when needed, with start and finish
 * events. Its IMigrationState differs from the one in ISyncStoreMigrator: Attempted and
 * LastFailure can be set directly, and it holds the migrated names and a backup folder location.
 * It raises a Changed event.
 */
using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Melvitia.Core.Migrations.BulkChanges
{
    public interface IBulkChangesMigrator
    {
        Task MigrateBulkChangesIfNeededAsync(FolderPath rootFolderPath);

        event EventHandler<MigrationEventArgs> MigrationStarted;

        event EventHandler<MigrationFinishedEventArgs> MigrationFinished;

        public interface IMigrationState
        {
            int Attempted { get; set; }
            /// <summary>
            /// Getter only, so callers add to this list rather than replace it.
            /// </summary>
            IList<string> Migrated { get; }
            int Total { get; }
            FolderPath BackupFolderLocation { get; }
            Exception LastFailure { get; set; }
            event EventHandler<EventArgs> Changed;
        }

        public class MigrationEventArgs : EventArgs
        {
            public MigrationEventArgs(IMigrationState migrationState)
            {
                MigrationState = migrationState;
            }

            public IMigrationState MigrationState { get; }
        }

        public sealed class MigrationFinishedEventArgs : MigrationEventArgs
        {
            public MigrationFinishedEventArgs(IMigrationState migrationState, int elapsedTime) : base(migrationState)
            {
                ElapsedTime = elapsedTime;
            }

            /// <summary>
            /// Passed in as an int through the constructor.
            /// </summary>
            public int ElapsedTime { get; }
        }
    }
}
