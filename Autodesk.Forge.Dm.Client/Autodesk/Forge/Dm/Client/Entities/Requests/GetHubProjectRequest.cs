namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class GetHubProjectRequest : ForgeDmRequest
    {
        public string HubId { get; set; } = "";

        public string ProjectId { get; set; } = "";
    }
}
