/*
 * Request bag holding an Impersonation and the id of one hub.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetHubRequest
    {
        public Impersonation Impersonation { get; set; }

        public string HubId { get; set; }
    }
}
