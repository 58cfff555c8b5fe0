/*
 * Request bag holding an Impersonation and the item id whose versions are listed.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetItemVersionsRequest
    {
        public Impersonation Impersonation { get; set; }

        public string ItemId { get; set; }
    }
}
