using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// A file across its versions: its folder and its newest version.
    /// </summary>
    public class Lineage : Node
    {
        public string TempUrn { get; set; }

        public Urn ParentFolderUrn { get; set; }

        public string Title { get; set; } = "";

        public Urn TipVersionUrn { get; set; }

        public Dictionary<string, PropertyValue> Properties { get; set; } = new Dictionary<string, PropertyValue>(StringComparer.Ordinal);
    }
}
