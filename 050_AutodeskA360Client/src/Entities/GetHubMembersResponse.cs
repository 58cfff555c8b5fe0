/*
 * Result of GetHubMembers: ApiDocument over a Person list with PageLinks.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetHubMembersResponse : ApiDocument<List<Person>, PageLinks>
    {
    }
}
