/*
 * Holds one subscription folder as an immutable record: the constructor sets every value once, and
 * the get-only properties expose them unchanged.
 */
namespace Melvitia.Core.SubscriptionManager
{
    using Melvitia.Common.Contracts.FileSystem.Common;
    using Melvitia.FileSystem.Common.Contracts;
    using System;
    using System.Collections.Generic;

    public sealed class SubscriptionFolder : ISubscriptionFolder
    {
        public SubscriptionFolder(
            string driveType,
            FileSystemId id,
            FileSystemName name,
            string displayName,
            bool isSubscriptionFolder,
            IFileSystemId parentId = default(IFileSystemId),
            IReadOnlyDictionary<string, IFileSystemPropertyValue> properties = default(IReadOnlyDictionary<string, IFileSystemPropertyValue>))
        {
            DriveType = driveType;
            Id = id;
            Name = name;
            DisplayName = displayName;
            // ParentId stays null when the caller leaves it out, and no value is checked here.
            ParentId = parentId;
            IsSubscriptionFolder = isSubscriptionFolder;
            // A null properties argument becomes an empty dictionary whose keys match
            // case-insensitively under the invariant culture, so Properties is never null. A
            // supplied dictionary is stored as given and keeps its own key comparer.
            this.Properties = properties ??
                    new Dictionary<string, IFileSystemPropertyValue>(StringComparer.InvariantCultureIgnoreCase);
        }

        public string DriveType { get; }
        public FileSystemId Id { get; }
        public FileSystemName Name { get; }
        public string DisplayName { get; }
        public IFileSystemId ParentId { get; }
        public bool IsSubscriptionFolder { get; }

        public IReadOnlyDictionary<string, IFileSystemPropertyValue> Properties { get; }
    }
}
