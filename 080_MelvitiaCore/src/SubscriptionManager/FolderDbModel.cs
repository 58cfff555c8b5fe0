/*
 * Maps a subscription folder to and from a LiteDB document. Folder data comes in through the
 * `ISubscriptionFolder` constructor, which also writes the property map as a JSON string. LiteDB
 * calls the `[BsonCtor]` constructor when reading a document back, and that constructor rebuilds
 * the map from the string. `ToSubscriptionFolder` then turns the stored fields back into a folder.
 * `Properties` itself is never stored: `SerializedProperties` is the only form of it in the
 * document.
 */
using Autodesk.Common.Exceptions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using LiteDB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Core.SubscriptionManager
{
    sealed class FolderDbModel
    {
        /// <summary>
        /// LiteDB calls this constructor when it reads a stored document, passing the stored fields
        /// as the parameters.
        /// </summary>
        [BsonCtor]
        public FolderDbModel(ObjectId dbId, string driveType, string folderUniqueId, string folderUniqueMetaData, string name, string displayName, bool isSubscriptionFolder, string serializedProperties, string parentUniqueId = null)
        {
            DbId = dbId;
            DriveType = driveType;
            FolderUniqueId = folderUniqueId;
            FolderUniqueMetaData = folderUniqueMetaData;
            Name = name;
            DisplayName = displayName;
            IsSubscriptionFolder = isSubscriptionFolder;
            ParentUniqueId = parentUniqueId;
            SerializedProperties = serializedProperties;

            // A null or empty string gives an empty map with case-insensitive keys. A map
            // deserialized in the other branch uses the default key comparer of `ToDictionary`,
            // which is case-sensitive.
            if (string.IsNullOrEmpty(SerializedProperties))
            {
                Properties = new Dictionary<string, IFileSystemPropertyValue>(StringComparer.InvariantCultureIgnoreCase);
            }
            else
            {
                // JSON.NET cannot create an interface, so it deserializes to the concrete
                // `FileSystemPropertyValue`. A null result, such as from the JSON text `null`,
                // goes to `GetNonNullOrThrow` and never becomes the value of `Properties`.
                var serializedPropertyMap = ExceptionUtils.GetNonNullOrThrow(
                    JsonConvert.DeserializeObject<Dictionary<string, FileSystemPropertyValue>>(serializedProperties),
                    "properties");
                Properties = serializedPropertyMap.ToDictionary(kvp => kvp.Key, kvp => (IFileSystemPropertyValue)kvp.Value);
            }
        }

        /// <summary>
        /// `DbId` is not set here.
        /// </summary>
        public FolderDbModel(ISubscriptionFolder folder)
        {
            DriveType = folder.DriveType;
            FolderUniqueId = folder.Id.UniqueId.Value;
            FolderUniqueMetaData = folder.Id.MetaData;
            Name = folder.Name;
            DisplayName = folder.DisplayName;
            IsSubscriptionFolder = folder.IsSubscriptionFolder;
            // A folder with no parent is stored with a null `ParentUniqueId`.
            ParentUniqueId = folder.ParentId?.UniqueId.Value;
            Properties = folder.Properties;
            // The JSON is built from the same dictionary assigned just above, so both forms match
            // when the object is created.
            SerializedProperties = JsonConvert.SerializeObject(Properties);
        }

        [BsonId]
        public ObjectId DbId { get; set; }
        public string FolderUniqueId { get; set; }
        public string FolderUniqueMetaData { get; set; }

        public string ParentUniqueId { get; set; }

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string DriveType { get; set; }
        public bool IsSubscriptionFolder { get; set; }
        public string SerializedProperties { get; }
        
        /// <summary>
        /// The document leaves this property out; its content is saved only through
        /// `SerializedProperties`.
        /// </summary>
        [BsonIgnore]
        public IReadOnlyDictionary<string, IFileSystemPropertyValue> Properties { get; }

        /// <summary>
        /// The parent comes from the caller, not from `ParentUniqueId`. With the default argument
        /// the folder gets a null parent.
        /// </summary>
        public SubscriptionFolder ToSubscriptionFolder(FileSystemId parentId = null)
        {
            return new SubscriptionFolder(
                DriveType,
                new FileSystemId(
                    new SyncObjectId(FolderUniqueId),
                    FolderUniqueMetaData),
                new FileSystemName(Name),
                DisplayName,
                IsSubscriptionFolder,
                parentId,
                Properties);
        }
    }
}
