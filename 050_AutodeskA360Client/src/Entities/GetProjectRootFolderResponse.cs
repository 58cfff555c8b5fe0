/*
 * Result of GetProjectRootFolder: ApiDocument bound to Folder and SelfLinks.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetProjectRootFolderResponse : ApiDocument<Folder, SelfLinks>
    {
    }
}
