/*
 * Request bag carrying only an Impersonation, with no id or paging.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetProjectsRequest
    {
        public Impersonation Impersonation { get; set; }
    }
}
