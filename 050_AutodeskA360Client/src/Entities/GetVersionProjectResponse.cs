/*
 * Result of GetVersionProject: Project with SelfLinks and PersonsAndFolders.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetVersionProjectResponse : ApiDocument<Project, SelfLinks,PersonsAndFolders>
    {
    }
}
