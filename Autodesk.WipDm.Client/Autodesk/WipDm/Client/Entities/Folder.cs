using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// A folder; Path is its path from the root.
    /// </summary>
    public class Folder
    {
        public Urn Urn { get; set; }

        /// <summary>The caller's own name for a folder it asks to create.</summary>
        public string TempUrn { get; set; }

        public Urn ParentFolderUrn { get; set; }

        public string Name { get; set; } = "";

        public string Title { get; set; } = "";

        public string Path { get; set; } = "";

        public DateTimeOffset? CreateTime { get; set; }

        public DateTimeOffset? LastModifiedTime { get; set; }

        public Dictionary<string, PropertyValue> Properties { get; set; } = new Dictionary<string, PropertyValue>(StringComparer.Ordinal);

        public Dictionary<string, string> Attributes { get; set; } = new Dictionary<string, string>();
    }
}
