/*
 * Result of GetHub: ApiDocument over Hub, PageLinks and Person list.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetHubResponse : ApiDocument<Hub, PageLinks, List<Person>>
    {
    }
}
