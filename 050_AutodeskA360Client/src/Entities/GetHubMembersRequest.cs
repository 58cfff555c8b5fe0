/*
 * Request bag holding an Impersonation and the hub id whose members are listed.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetHubMembersRequest
    {
        public Impersonation Impersonation { get; set; }

        public string HubId { get; set; }
    }
}
