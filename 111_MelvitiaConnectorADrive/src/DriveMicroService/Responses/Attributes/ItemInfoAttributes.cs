/*
 * Immutable model of one item in the private-folder shares listing. The "type" string maps to
 * ItemType by member name through StringEnumConverter. Permissions are read by FlagConverter
 * inside ItemPermissions, and the creator and last modifier are User objects. Every key except
 * mimeType is required and null-checked, so mimeType is the only field that may be missing or
 * null.
 */
using System;
using Autodesk.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes
{
     internal class ItemInfoAttributes
     {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ItemType ItemType { get; }
        
        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; }
        
        [JsonProperty("title", Required = Required.Always)]
        public string Title { get; }

        /// <summary>
        /// A long, so sizes above int.MaxValue (about 2.1 GB) fit.
        /// </summary>
        [JsonProperty("size", Required = Required.Always)]
        public long Size { get; }

        /// <summary>
        /// Each entry holds an id and a name, kept in the order the service sends them.
        /// </summary>
        [JsonProperty("path", Required = Required.Always)]
        public ItemPath[] Path { get; }

        [JsonProperty("versionNumber", Required = Required.Always)]
        public int VersionNumber { get; }

        /// <summary>
        /// The key is required, but the two permission sets inside it are optional and default to
        /// the zero value.
        /// </summary>
        [JsonProperty("permissions", Required = Required.Always)]
        public ItemPermissions Permissions { get; }

        [JsonProperty("createdBy", Required = Required.Always)]
        public User CreatedBy { get; }
        
        [JsonProperty("lastModifiedBy", Required = Required.Always)]
        public User LastModifiedBy { get; }
        
        /// <summary>
        /// Read as DateTimeOffset, so the offset in the JSON timestamp is kept rather than
        /// converted to local time.
        /// </summary>
        [JsonProperty("createdDate", Required = Required.Always)]
        public DateTimeOffset CreatedDate { get; }

        [JsonProperty("modifiedDate", Required = Required.Always)]
        public DateTimeOffset ModifiedDate { get; }

        /// <summary>
        /// Optional: with no Required setting and no null check, a missing key leaves it null.
        /// </summary>
        [JsonProperty("mimeType")]
        public string MimeType { get; }

        [JsonConstructor]
        public ItemInfoAttributes(ItemType itemType, string name, string title, long size, ItemPath[] path, int versionNumber,
            ItemPermissions permissions, User createdBy, User lastModifiedBy, DateTimeOffset createdDate, DateTimeOffset modifiedDate, string mimeType)
        {
            Check.IsNotNull(itemType, nameof(itemType));
            Check.IsNotNull(name, nameof(name));
            Check.IsNotNull(title, nameof(title));
            Check.IsNotNull(size, nameof(size));
            Check.IsNotNull(path, nameof(path));
            Check.IsNotNull(versionNumber, nameof(versionNumber));
            Check.IsNotNull(permissions, nameof(permissions));
            Check.IsNotNull(createdBy, nameof(createdBy));
            Check.IsNotNull(lastModifiedBy, nameof(lastModifiedBy));
            Check.IsNotNull(createdDate, nameof(createdDate));
            Check.IsNotNull(modifiedDate, nameof(modifiedDate));
            
            ItemType = itemType;
            Name = name;
            Title = title;
            Size = size;
            Path = path;
            VersionNumber = versionNumber;
            Permissions = permissions;
            CreatedBy = createdBy;
            LastModifiedBy = lastModifiedBy;
            CreatedDate = createdDate;
            ModifiedDate = modifiedDate;
            MimeType = mimeType;
        }
     }
}
