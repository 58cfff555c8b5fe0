/*
 * Result of GetHubs: Hub list with PageLinks and a Person list.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetHubsResponse : ApiDocument<List<Hub>, PageLinks, List<Person>>
    {
    }
}
