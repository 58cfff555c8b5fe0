/*
 * Result of GetCommentItem: ApiDocument over Item, SelfLinks and PersonsAndVersions.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetCommentItemResponse : ApiDocument<Item, SelfLinks, PersonsAndVersions>
    {
    }
}
