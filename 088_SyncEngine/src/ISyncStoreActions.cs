using SyncEngine.Model.Store;

namespace SyncEngine
{
    /// <summary>
    /// Interface for interacting with the logic to persist sync data to disk.
    /// </summary>
    public interface ISyncStoreActions : ISyncStoreReader
    {
        /// <summary>
        /// Sets the remote server state, like sync tokens, to the specified store
        /// </summary>
        /// <param name="remoteState">The pertinent information about the remote state of the server</param>
        void SetRemoteState(RemoteState remoteState);

        /// <summary>
        /// Sets the remote state commit without changing the incremental sync token. Used for
        /// workspace snap operations, where the user wants to update what the team document is displaying
        /// but not persist any new information from the server.
        /// </summary>
        /// <param name="hash"></param>
        void SetRemoteStateKeepingSyncToken(ObjectHash hash);

        /// <summary>
        /// Sets the commit that was used to snap the workspace tree.
        /// </summary>
        /// <param name="hash">The head commit of the workspace owner</param>
        void SetSharedCommitHash(IObjectHash hash);

        /// <summary>
        /// Sets the hash of the commit at workspace snap time.
        /// </summary>
        /// <param name="hash">The head commit of the workspace owner</param>
        void SetLocalCommitHash(ObjectHash hash);

        /// <summary>
        /// Sets the hash of the synthetic commit used for workspace scans.
        /// </summary>
        void SetWorkspaceScanCommitHash(IObjectHash hash);

        /// <summary>
        /// Write an object to the store and then returns the hash to lookup it's value
        /// </summary>
        /// <param name="record">An object that can be provided to the store to write to disk</param>
        /// <returns>The hash of the record after writing is successful</returns>
        ObjectHash WriteObject(ISyncStoreObject record);
        
        /// <summary>
        /// Serializes an object to an object hash and an object of an unknown type.
        /// </summary>
        (ObjectHash, object) SerializeObject(ISyncStoreObject record);
    }
}
