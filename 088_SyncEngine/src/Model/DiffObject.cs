/*
 * Holds the hashes, sync object and parent folder that describe one side of a diff, with value
 * equality so records built from it can be compared and hashed. Hash and syncObject are passed to
 * IsNotNull; parentHash and parentSyncFolder are not.
 */
using Autodesk.Extensions;

namespace SyncEngine.Model
{
    public sealed class DiffObject : IDiffObject
    {
        public DiffObject(ObjectHash hash, ObjectHash parentHash, SyncObject syncObject, SyncFolder parentSyncFolder)
        {
            hash.IsNotNull(nameof(hash));
            syncObject.IsNotNull(nameof(syncObject));

            Hash = hash;
            ParentHash = parentHash;
            SyncObject = syncObject;
            ParentSyncFolder = parentSyncFolder;
        }

        public ObjectHash Hash { get; }
        public ObjectHash ParentHash { get; }
        public SyncObject SyncObject { get; }
        public SyncFolder ParentSyncFolder { get; }

        /// <summary>
        /// Equality needs the exact same runtime type and matching Hash, ParentHash, SyncObject and
        /// ParentSyncFolder. Two null parent folders count as equal, while a null folder against a
        /// non-null one does not.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !GetType().Equals(obj.GetType()))
            {
                return false;
            }

            var other = (DiffObject)obj;
            if (Hash != other.Hash)
            {
                return false;
            }

            if (ParentHash != other.ParentHash)
            {
                return false;
            }

            if (!SyncObject.Equals(other.SyncObject))
            {
                return false;
            }

            if (ParentSyncFolder == null && other.ParentSyncFolder != null)
            {
                return false;
            }

            if (ParentSyncFolder != null)
            {
                if (other.ParentSyncFolder == null || !ParentSyncFolder.Equals(other.ParentSyncFolder))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Hashes the same four members that Equals compares, so equal objects get equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode() => (Hash, ParentHash, SyncObject, ParentSyncFolder).GetHashCode();
    }
}
