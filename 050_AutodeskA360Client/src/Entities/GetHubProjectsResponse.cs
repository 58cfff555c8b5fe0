/*
 * Result of GetHubProjects: Project list with PageLinks and PersonsAndFolders.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetHubProjectsResponse : ApiDocument<List<Project>, PageLinks, PersonsAndFolders>
    {
    }
}
