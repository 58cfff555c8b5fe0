/*
 * Result of GetProject: Project with PageLinks and PersonsAndFolders.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetProjectResponse : ApiDocument<Project, PageLinks, PersonsAndFolders>
    {
    }
}
