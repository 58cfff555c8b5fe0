/*
 * Picks the resolution object for a sync-engine conflict from the conflict's own type. It hands
 * every concrete resolution except the unknown one the shared sync manipulator, so the actions
 * that resolution builds can run the fix the user chooses.
 */
using Melvitia.Core.ConflictManagement.ConflictResolutions;
using SE = SyncEngine.Model;

namespace Melvitia.Core.ConflictManagement
{
    /// <inheritdoc />
    internal class ConflictResolver : IConflictResolver
    {
        private readonly ISyncManipulator _syncManipulator;
        /// <summary>
        /// Creates a new instance of the <see cref="ConflictResolver"/> class.
        /// </summary>
        /// <param name="syncManipulator">The sync manipulator instance, which is used to execute resolution actions for conflicts.</param>
        public ConflictResolver(ISyncManipulator syncManipulator)
        {
            _syncManipulator = syncManipulator;
        }

        /// <inheritdoc />
        public ConflictResolution GetResolutions(SE.DiffConflict conflict)
        {
            // The switch reads conflict.ConflictType. Each call builds a new resolution, and
            // nothing is cached between calls.
            switch (conflict.ConflictType)
            {
                case SE.ConflictType.Update:
                    return new ModifyConflictResolution(conflict, _syncManipulator);
                case SE.ConflictType.RemoteDelete:
                    return new RemoteDeleteConflictResolution(conflict, _syncManipulator);
                case SE.ConflictType.LocalDelete:
                    return new LocalDeleteConflictResolution(conflict, _syncManipulator);
                case SE.ConflictType.MoveRename:
                    return new MoveConflictResolution(conflict, _syncManipulator);
                case SE.ConflictType.Name:
                    return new NameConflictResolution(conflict, _syncManipulator);
                // Unknown and any value not listed fall to UnknownConflictResolution. It is built
                // without the manipulator, and no exception is thrown for unlisted types.
                case SE.ConflictType.Unknown:
                default:
                    return new UnknownConflictResolution(conflict);
            }
        }
    }
}
