/*
 * Result of GetCommentCreatedBy: ApiDocument bound to Person and SelfLinks.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetCommentCreatedByResponse : ApiDocument<Person, SelfLinks>
    {
    }
}
