using System.Collections.Generic;
using Autodesk.Forge.Dm.Client.Entities;
using Autodesk.Forge.Dm.Client.Entities.Generic;

namespace Autodesk.Forge.Dm.Client.Entities.Responses
{
    public class GetHubsResponse : ForgeDmResponse
    {
        public List<Hub> Hubs { get; set; } = new List<Hub>();
    }
}
