/*
 * Migrates subscription sync stores when needed and reports progress through start and finish
 * events. IMigrationState exposes the attempted, succeeded, failed and total counts, the last
 * failure, a Cancel method and a change event for Attempted. IWriteableMigrationState adds setters
 * for those counts and for the last failure.
 */
using Melvitia.Core.SubscriptionManager;
using System;
using System.Collections.Generic;

namespace Melvitia.Core
{
    public interface ISyncStoreMigrator
    {
        void TryMigrateIfNeeded(IEnumerable<ISubscription> subscriptions);

        event EventHandler<MigrationEventArgs> MigrationStarted;

        event EventHandler<MigrationFinishedEventArgs> MigrationFinished;

        public interface IMigrationState
        {
            int Attempted { get; }

            int Succeeded { get; }

            int Failed { get; }

            int Total { get; }

            Exception LastFailure { get; }

            void Cancel();

            /// <summary>
            /// Raised when the Attempted count changes.
            /// </summary>
            event EventHandler<EventArgs> AttemptedCountChanged;
        }

        public interface IWriteableMigrationState : IMigrationState
        {
            /// <summary>
            /// The new keyword hides the getter-only members of IMigrationState with settable ones,
            /// while Total stays read-only.
            /// </summary>
            new int Attempted { get; set; }
            new int Succeeded { get; set; }
            new int Failed { get; set; }

            new Exception LastFailure { get; set; }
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
            /// <summary>
            /// Adds the elapsed time to the migration state carried by the base arguments.
            /// </summary>
            public MigrationFinishedEventArgs(IMigrationState migrationState, int elapsedTime) : base(migrationState)
            {
                ElapsedTime = elapsedTime;
            }

            /// <summary>
            /// An int; its unit is not stated here.
            /// </summary>
            public int ElapsedTime { get; }
        }
    }
}
