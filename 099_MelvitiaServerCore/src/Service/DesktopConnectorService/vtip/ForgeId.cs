/*
 * Holds a hub id, a project id and a WIP urn together; they are set once in the constructor and
 * have private setters.
 */
namespace Melvitia.Server.Core.Service.DesktopConnectorService.vtip
{
    public class ForgeId
    {
        public ForgeId(string hubId, string projectId, string wipUrn)
        {
            HubID = hubId;
            ProjectId = projectId;
            WipUrn = wipUrn;
        }

        public string HubID { get; private set; }
        public string ProjectId { get; private set; }
        public string WipUrn { get; private set; }
    }
}
