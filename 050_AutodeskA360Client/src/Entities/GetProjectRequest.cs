/*
 * Request bag holding an Impersonation and the id of one project.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetProjectRequest
    {
        public Impersonation Impersonation { get; set; }

        public string ProjectId { get; set; }
    }
}
