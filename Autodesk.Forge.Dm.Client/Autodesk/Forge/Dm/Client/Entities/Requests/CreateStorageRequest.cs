namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class CreateStorageRequest : ForgeDmRequest
    {
        public string Project { get; set; } = "";

        public string FileName { get; set; } = "";

        public ForgeDmUrn FolderUrn { get; set; } = null!;
    }
}
