/*
 * Holds the related and self link strings of a relationship.
 */
namespace Autodesk.A360.Client.Entities
{
    public class ToOneRelationshipLinks
    {
        public string Related { get; set; }
        public string Self { get; set; }
    }
}
