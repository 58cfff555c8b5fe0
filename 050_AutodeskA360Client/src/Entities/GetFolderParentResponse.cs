/*
 * Result of GetFolderParent: ApiDocument bound to Folder and SelfLinks.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetFolderParentResponse : ApiDocument<Folder, SelfLinks>
    {
    }
}
