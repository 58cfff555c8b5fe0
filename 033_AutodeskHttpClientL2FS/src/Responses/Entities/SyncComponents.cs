/*
 * Holds the optional version and storage parts of an item. The JSON constructor creates each part
 * only when its source is present, and the other constructor takes either part directly. Version
 * or Storage may therefore be null, and callers must check before use.
 */
namespace Autodesk.HttpClient.L2FS.Responses.Entities
{
    public class SyncComponents
    {
        internal SyncComponents( JsonDeserialization.Responses.Entities.SyncItemComponents src )
        {
            if( src.Version != null )
            {
                this.Version = new VersionComponent( src.Version );
            }

            if( src.StorageProperties != null )
            {
                this.Storage = new StorageComponent( src.StorageProperties );
            }
        }

        internal SyncComponents( VersionComponent   version = null,
                                 StorageComponent   storageProperties = null )
        {
            this.Version   = version;
            this.Storage   = storageProperties;
        }

        #region Public API
        public VersionComponent  Version { get; }
        public StorageComponent  Storage { get; }
        #endregion
    }
}
