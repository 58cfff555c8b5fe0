/*
 * Result of GetItem: ApiDocument over Item, SelfLinks and PersonsAndVersions.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetItemResponse : ApiDocument<Item, SelfLinks, PersonsAndVersions>
    {
    }
}
