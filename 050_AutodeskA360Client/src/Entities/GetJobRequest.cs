/*
 * Request bag holding an Impersonation and the id of one job.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetJobRequest
    {
        public Impersonation Impersonation { get; set; }

        public string JobId { get; set; }
    }
}
