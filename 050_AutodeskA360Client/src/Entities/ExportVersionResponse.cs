/*
 * Result of ExportVersion: ApiDocument bound to Job and SelfLinks.
 */
namespace Autodesk.A360.Client.Entities
{
    public class ExportVersionResponse : ApiDocument<Job, SelfLinks>
    {

    }
}
