namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class ImmutableDeleteFolderRequest : ForgeDmRequest
    {
        public string Project { get; set; } = "";

        public ForgeDmUrn FolderUrn { get; set; } = null!;
    }
}
