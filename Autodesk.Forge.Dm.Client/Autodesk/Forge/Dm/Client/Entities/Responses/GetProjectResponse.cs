using System.Collections.Generic;
using Autodesk.Forge.Dm.Client.Entities;
using Autodesk.Forge.Dm.Client.Entities.Generic;

namespace Autodesk.Forge.Dm.Client.Entities.Responses
{
    public class GetProjectResponse : ForgeDmResponse
    {
        public Project Project { get; set; } = null!;
    }
}
