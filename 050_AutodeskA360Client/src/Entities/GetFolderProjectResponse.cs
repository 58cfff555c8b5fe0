/*
 * Result of GetFolderProject: ApiDocument over Project, SelfLinks and PersonsAndFolders.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetFolderProjectResponse : ApiDocument<Project, SelfLinks,PersonsAndFolders>
    {
    }
}
