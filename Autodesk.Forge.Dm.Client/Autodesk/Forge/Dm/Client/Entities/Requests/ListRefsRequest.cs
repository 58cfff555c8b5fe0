using System.Collections.Generic;
namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class ListRefsRequest : ForgeDmRequest
    {
        public string Project { get; set; } = "";

        public IEnumerable<string> VersionIds { get; set; } = null!;
    }
}
