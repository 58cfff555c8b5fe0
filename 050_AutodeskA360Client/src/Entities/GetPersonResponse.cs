/*
 * Result of GetPerson: ApiDocument bound to Person and SelfLinks.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetPersonResponse : ApiDocument<Person, SelfLinks>
    {
    }
}
