using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// One version of a file and where its content is stored.
    /// </summary>
    public class VersionedFile
    {
        public Urn Urn { get; set; }

        public Urn LineageUrn { get; set; }

        public string TempUrn { get; set; }

        public string Name { get; set; } = "";

        public string Title { get; set; } = "";

        public string MimeType { get; set; }

        public string FileType { get; set; }

        public StorageType StorageType { get; set; }

        public string StorageUrn { get; set; }

        public long? FileSize { get; set; }

        public int? VersionNumber { get; set; }

        public string CreateUserName { get; set; }

        public DateTimeOffset? CreateTime { get; set; }

        public DateTimeOffset? LastModifiedTime { get; set; }

        public Dictionary<string, PropertyValue> Properties { get; set; } = new Dictionary<string, PropertyValue>(StringComparer.Ordinal);
    }
}
