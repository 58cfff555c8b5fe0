/*
 * Abstract base for remote files and folders. The constructor checks its required arguments and
 * freezes the identity, timestamps, capabilities and a property map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.RemoteFileSystem.Contracts
{
    public abstract class RemoteFileSystemItem : IRemoteFileSystemItem
    {
        protected RemoteFileSystemItem(
            FileSystemId id,
            IFileSystemId parentId,
            FileSystemName name,
            string displayName,
            DateTimeOffset createdAt,
            DateTimeOffset modifiedAt,
            RemoteFileCapabilities capabilities = RemoteFileCapabilities.All,
            IEnumerable<KeyValuePair<string, IFileSystemPropertyValue>> properties = null
        )
        {
            // Id, parent, name and display name each throw ArgumentNullException when null.
            // Timestamps and capabilities are value types and need no check.
            Id = id ?? throw new ArgumentNullException(nameof(id));
            ParentId = parentId ?? throw new ArgumentNullException(nameof(parentId));
            Name = name ?? throw new ArgumentNullException(nameof(name));
            DisplayName = displayName ?? throw new ArgumentNullException(nameof(displayName));
            CreatedAt = createdAt;
            ModifiedAt = modifiedAt;
            Capabilities = capabilities;
            // Properties are copied into a new dictionary whose keys ignore case, so "Size" and
            // "size" are the same entry. Two input keys that differ only by case make ToDictionary
            // throw ArgumentException. A null input gives an empty dictionary with the same key
            // rule.
            Properties = properties
                        ?.ToDictionary(
                              kvp => kvp.Key,
                              kvp => kvp.Value,
                              StringComparer.InvariantCultureIgnoreCase
                          ) ??
                         new Dictionary<string, IFileSystemPropertyValue>(StringComparer.InvariantCultureIgnoreCase);
        }

        public FileSystemId Id { get; }
        public IFileSystemId ParentId { get; }

        public FileSystemName Name { get; }

        public string DisplayName { get; }

        public DateTimeOffset CreatedAt { get; }

        public DateTimeOffset ModifiedAt { get; }

        public RemoteFileCapabilities Capabilities { get; }

        public IReadOnlyDictionary<string, IFileSystemPropertyValue> Properties { get; }
    }
}
