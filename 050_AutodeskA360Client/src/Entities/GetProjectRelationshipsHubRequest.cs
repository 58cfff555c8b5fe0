/*
 * Request bag holding an Impersonation and the project id for the hub relationship.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetProjectRelationshipsHubRequest
    {
        public Impersonation Impersonation { get; set; }

        public string ProjectId { get; set; }
    }
}
