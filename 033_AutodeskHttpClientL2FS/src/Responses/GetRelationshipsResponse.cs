/*
 * Maps each deserialized relationship item to a public RelationshipProperties built from that
 * item's relationship properties.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Autodesk.HttpClient.L2FS.Responses.Entities;

namespace Autodesk.HttpClient.L2FS.Responses
{
    public sealed class GetRelationshipsResponse
    {
        internal GetRelationshipsResponse(IEnumerable<JsonDeserialization.Responses.Entities.RelationshipItem> srcItems)
        {
            Check.IsNotNull(srcItems, nameof(srcItems));
            // ToList runs the mapping once at construction, so enumerating Relationships later
            // does not repeat it.
            Relationships = srcItems.Select(item => new RelationshipProperties(item.RelationshipProperties)).ToList();
        }

        public IEnumerable<RelationshipProperties> Relationships { get; }
    }
}
