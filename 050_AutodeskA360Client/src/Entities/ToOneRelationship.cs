/*
 * Relationship holding links and a single ResourceIdentifier in Data.
 */
namespace Autodesk.A360.Client.Entities
{
    public class ToOneRelationship
    {
        public ToOneRelationshipLinks Links { get; set; }
        public ResourceIdentifier Data { get; set; }
    }
}
