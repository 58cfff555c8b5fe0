namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class PatchVersionRequest : ForgeDmRequest
    {
        public string Project { get; set; } = "";

        public ForgeDmUrn VersionUrn { get; set; } = null!;

        public string Name { get; set; } = "";
    }
}
