/*
 * Request bag holding an Impersonation and the id of one person.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetPersonRequest
    {
        public Impersonation Impersonation { get; set; }

        public string PersonId { get; set; }
    }
}
