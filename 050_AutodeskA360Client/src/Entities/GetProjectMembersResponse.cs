/*
 * Result of GetProjectMembers: ApiDocument over a Person list with PageLinks.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetProjectMembersResponse : ApiDocument<List<Person>, PageLinks>
    {
    }
}
