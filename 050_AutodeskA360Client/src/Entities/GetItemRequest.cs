/*
 * Request bag holding an Impersonation and the id of one item.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetItemRequest
    {
        public Impersonation Impersonation { get; set; }

        public string ItemId { get; set; }
    }
}
