/*
 * Result of GetVersionItem: Item with SelfLinks and PersonsAndVersions.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetVersionItemResponse : ApiDocument<Item, SelfLinks,PersonsAndVersions>
    {
    }
}
