using System.Collections.Generic;
namespace Autodesk.Forge.Dm.Client.Entities.Requests
{
    public class GetHubsRequest : ForgeDmRequest
    {
        public IEnumerable<KeyValuePair<string, string[]>>? Filters { get; set; }
    }
}
