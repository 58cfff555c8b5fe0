using System;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>Makes the sync engine's file and folder objects.</summary>
    public interface ISyncObjectFactory
    {
        ISyncFile CreateSyncFile(string id, string parentId, string providerMetadata, string name, long size, long version, DateTimeOffset createdAt, DateTimeOffset modifiedAt);

        ISyncFile CreateSyncFile(SyncObjectId id, SyncObjectId parentId, string providerMetadata, string name, long size, long version, DateTimeOffset createdAt, DateTimeOffset modifiedAt);

        ISyncFolder CreateSyncFolder(string id, string parentId, string providerMetadata, string name, DateTimeOffset createdAt, DateTimeOffset modifiedAt);

        ISyncFolder CreateSyncFolder(SyncObjectId id, SyncObjectId parentId, string providerMetadata, string name, DateTimeOffset createdAt, DateTimeOffset modifiedAt);
    }
}
