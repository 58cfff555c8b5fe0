/*
 * Result of GetItemProject: ApiDocument over Project, SelfLinks and PersonsAndFolders.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetItemProjectResponse : ApiDocument<Project, SelfLinks, PersonsAndFolders>
    {
    }
}
