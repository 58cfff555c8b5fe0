/*
 * Request bag holding an Impersonation and the item id whose tip is wanted.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetItemTipRequest
    {
        public Impersonation Impersonation { get; set; }

        public string ItemId { get; set; }
    }
}
