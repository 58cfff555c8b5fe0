using Autodesk.Forge.Dm.Client.Entities;
namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class CreateFolderRequest : ForgeDmRequest
    {
        public string Project { get; set; } = "";

        public ForgeDmUrn ParentFolderUrn { get; set; } = null!;

        public RequestExtension Extension { get; set; } = null!;

        public string Name { get; set; } = "";
    }
}
