namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class GetHubProjectTopFoldersRequest : ForgeDmRequest
    {
        public string HubId { get; set; } = "";

        public string ProjectId { get; set; } = "";

        public bool ProjectFilesOnly { get; set; }
    }
}
