/*
 * Relationship holding links and a list of ResourceIdentifier entries.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class ToManyRelationship
    {
        public ToOneRelationshipLinks Links { get; set; }
        public List<ResourceIdentifier> Data { get; set; }
    }
}
