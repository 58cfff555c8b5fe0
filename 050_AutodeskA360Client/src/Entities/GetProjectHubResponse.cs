/*
 * Result of GetProjectHub: ApiDocument over Hub, SelfLinks and Person list.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetProjectHubResponse : ApiDocument<Hub, SelfLinks, List<Person>>
    {
    }
}
