namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class GetFolderRequest : ForgeDmRequest
    {
        public string Project { get; set; } = "";

        public ForgeDmUrn FolderUrn { get; set; } = null!;
    }
}
