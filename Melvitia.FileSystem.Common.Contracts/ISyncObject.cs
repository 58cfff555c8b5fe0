using System;

namespace Melvitia.FileSystem.Common.Contracts
{
    /// <summary>A file or folder as the sync engine compares it.</summary>
    public interface ISyncObject
    {
        SyncObjectType SyncObjectType { get; }

        SyncObjectId Id { get; }

        SyncObjectId ParentId { get; }

        string ProviderMetadata { get; }

        string Name { get; }

        DateTimeOffset CreatedAt { get; }

        DateTimeOffset ModifiedAt { get; }
    }
}
