using System.Collections.Generic;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.SubscriptionManager
{
    /// <summary>A remote folder that a subscription syncs (a hub, project or subscription root).</summary>
    public interface ISubscriptionFolder
    {
        string DriveType { get; }

        FileSystemId Id { get; }

        FileSystemName Name { get; }

        string DisplayName { get; }

        IFileSystemId ParentId { get; }

        bool IsSubscriptionFolder { get; }

        IReadOnlyDictionary<string, IFileSystemPropertyValue> Properties { get; }
    }
}
