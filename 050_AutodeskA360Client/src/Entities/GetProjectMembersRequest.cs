/*
 * Request bag holding an Impersonation and the project id whose members are listed.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetProjectMembersRequest
    {
        public Impersonation Impersonation { get; set; }

        public string ProjectId { get; set; }
    }
}
