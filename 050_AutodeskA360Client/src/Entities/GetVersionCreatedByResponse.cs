/*
 * Result of GetVersionCreatedBy: ApiDocument bound to Person and SelfLinks.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetVersionCreatedByResponse : ApiDocument<Person, SelfLinks>
    {
    }
}
