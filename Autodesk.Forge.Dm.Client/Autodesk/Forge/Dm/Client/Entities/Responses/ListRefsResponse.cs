using System.Collections.Generic;
using Autodesk.Forge.Dm.Client.Entities;
using Autodesk.Forge.Dm.Client.Entities.Generic;

namespace Autodesk.Forge.Dm.Client.Entities.Responses
{
    public class ListRefsResponse : ForgeDmResponse
    {
        public List<ReferenceListEntity> References { get; set; } = new List<ReferenceListEntity>();

        public List<Item> IncludedItems { get; set; } = new List<Item>();
    }
}
