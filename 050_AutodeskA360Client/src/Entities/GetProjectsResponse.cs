/*
 * Result of GetProjects: Project list with PageLinks and PersonsAndFolders.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetProjectsResponse : ApiDocument<List<Project>, PageLinks, PersonsAndFolders>
    {
    }
}
