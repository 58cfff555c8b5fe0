using System.Collections.Generic;
using Autodesk.Forge.Dm.Client.Entities;
namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class CreateItemRequest : ForgeDmRequest
    {
        public string Project { get; set; } = "";

        public RequestExtension ItemExtension { get; set; } = null!;

        public ForgeDmUrn ParentFolderUrn { get; set; } = null!;

        public RequestExtension VersionExtension { get; set; } = null!;

        public string VersionName { get; set; } = "";

        public string StorageUrn { get; set; } = "";

        public IEnumerable<CreateVersionRef>? Refs { get; set; }
    }
}
