using System.Collections.Generic;
using Autodesk.Forge.Dm.Client.Entities;
using Autodesk.Forge.Dm.Client.Entities.Generic;

namespace Autodesk.Forge.Dm.Client.Entities.Responses
{
    public class GetItemResponse : ForgeDmResponse
    {
        public Item Item { get; set; } = null!;
    }
}
