using System.Collections.Generic;
using Autodesk.Forge.Dm.Client.Entities;
using Autodesk.Forge.Dm.Client.Entities.Generic;

namespace Autodesk.Forge.Dm.Client.Entities.Responses
{
    public class GetHubProjectsResponse : ForgeDmResponse
    {
        public List<Project> Projects { get; set; } = new List<Project>();

        public PageReference? NextPage { get; set; }
    }
}
