namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class MoveFolderRequest : ForgeDmRequest
    {
        public string Project { get; set; } = "";

        public ForgeDmUrn FolderUrn { get; set; } = null!;

        public ForgeDmUrn DestinationFolderUrn { get; set; } = null!;
    }
}
