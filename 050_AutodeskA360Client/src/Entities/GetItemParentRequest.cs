/*
 * Request bag holding an Impersonation and the item id whose parent is wanted.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetItemParentRequest
    {
        public Impersonation Impersonation { get; set; }

        public string ItemId { get; set; }
    }
}
