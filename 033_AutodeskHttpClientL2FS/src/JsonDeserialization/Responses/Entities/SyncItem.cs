/*
 * Mirrors one item of a sync or lookup response. It carries a "$typeid" schema name, an id,
 * creator and last-modifier stamps, and a "$value" object that holds components and attributes.
 * SyncItem forwards Components and Attributes from Value. SyncItemValue requires both, but
 * SyncItem does not check its own value, so those forwards need a non-null Value. TypedItemId,
 * UserDate and UserInfo are the small leaf shapes used by the response types.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities
{
    internal sealed class SyncItem
    {
        /// <summary>
        /// None of the arguments is checked, so any of them may be null after deserialization.
        /// </summary>
        public SyncItem(string typeId, string id, UserDate createdBy, UserDate lastModifiedBy, SyncItemValue value)
        {
            TypeId = typeId;
            Id = id;
            CreatedBy = createdBy;
            LastModifiedBy = lastModifiedBy;
            Value = value;
        }

        [JsonPropertyName("$typeid")]
        public string TypeId { get; }

        public string Id { get; }

        public UserDate CreatedBy { get; }

        public UserDate LastModifiedBy { get; }

        /// <summary>
        /// Reads through Value without a null check, so it throws when Value is null, and
        /// Attributes below does the same.
        /// </summary>
        public SyncItemComponents Components => Value.Components;

        public IEnumerable<Attribute> Attributes => Value.Attributes;

        [JsonPropertyName("$value")]
        public SyncItemValue Value { get; }
    }

    internal sealed class SyncItemValue
    {
        /// <summary>
        /// Both arguments are required. Attributes may be empty, which IsCompositeDesign reports as
        /// false.
        /// </summary>
        public SyncItemValue(SyncItemComponents components, IEnumerable<Attribute> attributes)
        {
            Components = components ?? throw new ArgumentNullException(nameof(components));
            Attributes = attributes ?? throw new ArgumentNullException(nameof(attributes));
        }

        public SyncItemComponents Components { get; }

        public IEnumerable<Attribute> Attributes { get; }
    }

    internal class SyncItemComponents
    {
        /// <summary>
        /// Each component is optional: any component the JSON omits arrives here as null, so
        /// readers must null-check before using one.
        /// </summary>
        public SyncItemComponents(
            ICollection<PathComponent> path,
            ItemPropertiesComponent itemProperties,
            FolderPropertiesComponent folderProperties,
            FilePropertiesComponent fileProperties,
            VersionComponent version,
            StoragePropertiesComponent storageProperties
        )
        {
            Path = path;
            ItemProperties = itemProperties;
            FolderProperties = folderProperties;
            FileProperties = fileProperties;
            Version = version;
            StorageProperties = storageProperties;
        }

        public ICollection<PathComponent> Path { get; }

        // ReSharper disable once MemberCanBePrivate.Global
        public ItemPropertiesComponent ItemProperties { get; }

        // ReSharper disable once MemberCanBePrivate.Global
        public FolderPropertiesComponent FolderProperties { get; }

        // ReSharper disable once MemberCanBePrivate.Global
        public FilePropertiesComponent FileProperties { get; }

        // ReSharper disable once MemberCanBePrivate.Global
        public VersionComponent Version { get; }

        public StoragePropertiesComponent StorageProperties { get; }
    }

    /// <summary>
    /// Pairs an id with a type string. SyncFileSystemResponse uses it for its deleted entries.
    /// </summary>
    internal class TypedItemId
    {
        public TypedItemId(string id, string type)
        {
            Id = id;
            Type = type;
        }

        public string Id { get; }

        public string Type { get; }
    }

    /// <summary>
    /// Pairs a user with a timestamp for the createdBy and lastModifiedBy stamps. A date the JSON
    /// omits becomes default DateTimeOffset.
    /// </summary>
    internal class UserDate
    {
        public UserDate(UserInfo userInfo, DateTimeOffset date)
        {
            UserInfo = userInfo;
            Date = date;
        }

        public UserInfo UserInfo { get; }

        public DateTimeOffset Date { get; }
    }

    internal class UserInfo
    {
        public UserInfo(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; }
    }

    /// <summary>
    /// Holds a version number and the version's id. A number the JSON omits becomes 0.
    /// </summary>
    internal class VersionComponent
    {
        public VersionComponent(int number, string id)
        {
            Number = number;
            Id = id;
        }

        public int Number { get; }

        public string Id { get; }
    }
}
