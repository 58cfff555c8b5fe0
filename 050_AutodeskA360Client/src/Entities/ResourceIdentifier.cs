/*
 * Identifier with type, attributes, relationships and a self link; the attributes and
 * relationships use the hub shapes.
 */
using System;

namespace Autodesk.A360.Client.Entities
{
    public class ResourceIdentifier
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public HubAttributes Attributes { get; set; }
        public HubRelationships Relationships { get; set; }
        public SelfLinks Links { get; set; }
    }
}
