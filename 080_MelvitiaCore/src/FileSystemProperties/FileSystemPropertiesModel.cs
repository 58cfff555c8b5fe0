/*
 * Holds one cached file-system entry for LiteDB and converts between its stored form and its typed
 * form. The naming standard, compliance status and custom properties are persisted as JSON
 * strings. The matching typed properties are marked BsonIgnore and are rebuilt from those strings
 * when LiteDB calls the BsonCtor constructor. The other constructor builds the typed values first
 * and produces the JSON strings from them, so both paths end with the string view and the typed
 * view describing the same data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using LiteDB;
using Melvitia.Common.Contracts.FileSystem.Common;
using Newtonsoft.Json;

namespace Melvitia.Core.FileSystemProperties
{
    internal class FileSystemPropertiesModel
    {
        /// <summary>
        /// Used only when serializing Properties, so any dates inside property values are written
        /// as UTC.
        /// </summary>
        private readonly JsonSerializerSettings settings = new JsonSerializerSettings()
        {
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
        };

        // Called by LiteDB when pulling an item out of the cache
        [BsonCtorAttribute]
        public FileSystemPropertiesModel(string uniqueId, string metaData, FileLockStatus lockStatus, string lockOwner,
            string lockTime, uint attributes, string serializedProperties, string serializedNamingStandard,
            string serializedComplianceStatus)
        {
            UniqueId = uniqueId;
            MetaData = metaData;
            LockStatus = lockStatus;
            LockOwner = lockOwner;
            LockTime = lockTime;
            Attributes = attributes;
            SerializedProperties = serializedProperties;
            SerializedNamingStandard = serializedNamingStandard;
            SerializedComplianceStatus = serializedComplianceStatus;

            // A null or empty string yields a default instead of failing: an empty
            // case-insensitive property map, FolderNamingStandard.Empty or unknown compliance.
            if (string.IsNullOrEmpty(SerializedProperties))
            {
                this.Properties = new Dictionary<string, IFileSystemPropertyValue>(StringComparer.InvariantCultureIgnoreCase);
            }
            else
            {
                // A JSON text of null deserializes to null, which is why the result goes through
                // GetNonNullOrThrow. The rebuilt map uses ToDictionary's default comparer, not the
                // case-insensitive one used for the empty case.
                var fsPropResult = JsonConvert.DeserializeObject<Dictionary<string, FileSystemPropertyValue>>(serializedProperties);
                var nonNullConverted = fsPropResult.GetNonNullOrThrow("properties");

                this.Properties = nonNullConverted.ToDictionary(kvp => kvp.Key, kvp => kvp.Value as IFileSystemPropertyValue);
            }

            if (string.IsNullOrEmpty(serializedNamingStandard))
            {
                NamingStandard = FolderNamingStandard.Empty;
            }
            else
            {
                var namingResult = JsonConvert.DeserializeObject<FolderNamingStandard>(serializedNamingStandard);
                NamingStandard = namingResult.GetNonNullOrThrow("namingStandard");
            }

            if (string.IsNullOrEmpty(serializedComplianceStatus))
            {
                FileCompliance = FileComplianceInformation.UnknownCompliance();
            }
            else
            {
                var complianceResult = JsonConvert.DeserializeObject<FileComplianceInformation>(serializedComplianceStatus);
                var nonNullCompliance = complianceResult.GetNonNullOrThrow("fileCompliance");

                FileCompliance = nonNullCompliance;
            }
        }

        // Creates the model from discrete data
        public FileSystemPropertiesModel(string uniqueId, string fileMetaData, FileLockStatus lockStatus,
            string lockOwner, string lockTime, IFolderNamingStandard namingStandard,
            IFileComplianceInformation fileCompliance,
            IReadOnlyDictionary<string, IFileSystemPropertyValue> properties = null, uint attributes = default(uint))
        {
            UniqueId = uniqueId;
            MetaData = fileMetaData;
            LockStatus = lockStatus;
            LockOwner = lockOwner;
            LockTime = lockTime;
            // A null naming standard or property map falls back to the same defaults the LiteDB
            // constructor uses. fileCompliance has no such fallback and is stored as given.
            NamingStandard = namingStandard ?? FolderNamingStandard.Empty;
            Attributes = attributes;
            this.Properties = properties ?? new Dictionary<string, IFileSystemPropertyValue>(StringComparer.InvariantCultureIgnoreCase);
            FileCompliance = fileCompliance;

            // Serializing here fills the stored string columns that the LiteDB constructor later
            // parses back into the BsonIgnore properties.
            SerializedProperties = JsonConvert.SerializeObject(this.Properties, settings);
            SerializedNamingStandard = JsonConvert.SerializeObject(this.NamingStandard);
            SerializedComplianceStatus = JsonConvert.SerializeObject(this.FileCompliance);
        }

        /// <summary>
        /// UniqueId is the document key in the LiteDB collection.
        /// </summary>
        [BsonIdAttribute]
        public string UniqueId { get; }

        public string MetaData { get; }

        public FileLockStatus LockStatus { get; }

        public string SerializedComplianceStatus { get; }

        [BsonIgnore]
        public IFileComplianceInformation FileCompliance { get; }

        public string LockOwner { get; }

        /// <summary>
        /// Stored as a string, and the diff calculator decodes it with DateTimeDecoder.
        /// </summary>
        public string LockTime { get; }

        public uint Attributes { get; }

        public string SerializedProperties { get; }

        [BsonIgnore]
        public IReadOnlyDictionary<string, IFileSystemPropertyValue> Properties { get; }

        public string SerializedNamingStandard { get; }

        [BsonIgnore]
        public IFolderNamingStandard NamingStandard { get; }
    }
}
