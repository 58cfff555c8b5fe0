namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class PatchFolderRequest : ForgeDmRequest
    {
        public string Project { get; set; } = "";

        public ForgeDmUrn FolderUrn { get; set; } = null!;

        public string Name { get; set; } = "";

        public ForgeDmUrn? ParentFolderUrn { get; set; }
    }
}
