namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class GetHubProjectsRequest : ForgeDmRequest
    {
        public string HubId { get; set; } = "";

        public int? PageNumber { get; set; }
    }
}
