using System.Collections.Generic;
using Autodesk.Forge.Dm.Client.Entities;
namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class CopyVersionToSameItemRequest : ForgeDmRequest
    {
        public string Project { get; set; } = "";

        public ForgeDmUrn CopyFrom { get; set; } = null!;

        public IEnumerable<CreateVersionRef>? Refs { get; set; }
    }
}
