using System.Threading;

namespace Melvitia.Connector.Forge.Common.Connections.A360
{
    /// <summary>
    /// A connection to the A360 hub and project service.
    /// </summary>
    public interface IA360Connection
    {
        /// <summary>
        /// The hubs the user can see, with the people the answer includes.
        /// </summary>
        A360Connection.GetHubsResult GetHubs(A360Connection.GetHubsOptions options);

        /// <summary>
        /// The projects of a hub, with the folders and people the answer includes.
        /// </summary>
        ProjectsWithIncludedData GetProjectsWithIncludedData(string hubId, CancellationToken cancellationToken);
    }
}
