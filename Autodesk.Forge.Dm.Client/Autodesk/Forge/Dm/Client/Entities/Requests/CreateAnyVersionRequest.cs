using System.Collections.Generic;
using Autodesk.Forge.Dm.Client.Entities;
namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class CreateAnyVersionRequest : ForgeDmRequest
    {
        public string Project { get; set; } = "";

        public string Name { get; set; } = "";

        public RequestExtension Extension { get; set; } = null!;

        public ForgeDmUrn ParentItemUrn { get; set; } = null!;

        public string StorageUrn { get; set; } = "";

        public IEnumerable<CreateVersionRef>? Refs { get; set; }
    }
}
