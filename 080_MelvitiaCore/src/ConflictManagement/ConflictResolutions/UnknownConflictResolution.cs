/*
 * Fallback for conflicts of no recognized kind: its description names both the local and remote
 * items, and it sets no local or remote change description.
 */
using Melvitia.Core.Properties;
using SyncEngine.Model;

namespace Melvitia.Core.ConflictManagement.ConflictResolutions
{
    internal class UnknownConflictResolution : ConflictResolution
    {
        public UnknownConflictResolution(DiffConflict conflict)
            : base(ConflictType.Unknown, conflict)
        {
            var localName = conflict.Local.Object.SyncObject.Name;
            var remoteName = conflict.Remote.Object.SyncObject.Name;
            var localTemplate = Resources.ConflictResolverAction_Unknown_Description;
            Description = string.Format(localTemplate, localName, remoteName);
            // Resolving later is the only action offered.
            ActionsList.Add(ConflictAction.ResolveLater());
        }
    }
}
