/*
 * Request bag holding an Impersonation and the project id whose hub is wanted.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetProjectHubRequest
    {
        public Impersonation Impersonation { get; set; }

        public string ProjectId { get; set; }
    }
}
