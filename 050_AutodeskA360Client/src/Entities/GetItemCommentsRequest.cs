/*
 * Request bag holding an Impersonation and the item id whose comments are listed.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetItemCommentsRequest
    {
        public Impersonation Impersonation { get; set; }

        public string ItemId { get; set; }
    }
}
