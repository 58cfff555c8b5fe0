/*
 * Result of GetJob: ApiDocument bound to Job and SelfLinks, like ExportVersionResponse.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetJobResponse : ApiDocument<Job, SelfLinks>
    {
    }
}
