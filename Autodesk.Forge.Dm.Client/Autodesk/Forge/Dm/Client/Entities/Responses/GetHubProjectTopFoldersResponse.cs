using System.Collections.Generic;
using Autodesk.Forge.Dm.Client.Entities;
using Autodesk.Forge.Dm.Client.Entities.Generic;

namespace Autodesk.Forge.Dm.Client.Entities.Responses
{
    public class GetHubProjectTopFoldersResponse : ForgeDmResponse
    {
        public List<Folder> Folders { get; set; } = new List<Folder>();
    }
}
