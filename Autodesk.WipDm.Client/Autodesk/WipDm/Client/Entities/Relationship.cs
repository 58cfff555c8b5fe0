using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// A relationship from one version to another.
    /// </summary>
    public class Relationship
    {
        public Urn FromUrn { get; set; }

        public Urn ToUrn { get; set; }

        public RelationshipType Type { get; set; }

        public Dictionary<string, PropertyValue> Properties { get; set; } = new Dictionary<string, PropertyValue>(StringComparer.Ordinal);
    }
}
