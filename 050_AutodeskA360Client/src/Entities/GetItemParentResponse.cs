/*
 * Result of GetItemParent: ApiDocument bound to Folder and SelfLinks.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetItemParentResponse : ApiDocument<Folder, SelfLinks>
    {
    }
}
