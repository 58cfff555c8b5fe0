/*
 * Result of GetFolder: ApiDocument bound to Folder and SelfLinks.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetFolderResponse : ApiDocument<Folder, SelfLinks>
    {
    }
}
