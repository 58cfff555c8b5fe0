/*
 * Request bag holding an Impersonation and the item id whose project is wanted.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetItemProjectRequest
    {
        public Impersonation Impersonation { get; set; }

        public string ItemId { get; set; }
    }
}
