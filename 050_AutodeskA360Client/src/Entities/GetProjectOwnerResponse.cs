/*
 * Result of GetProjectOwner: a single Person paired with PageLinks, not SelfLinks.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetProjectOwnerResponse : ApiDocument<Person, PageLinks>
    {
    }
}
