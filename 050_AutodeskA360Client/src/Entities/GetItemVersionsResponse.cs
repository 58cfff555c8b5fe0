/*
 * Result of GetItemVersions: Version list with PageLinks and Person list.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetItemVersionsResponse : ApiDocument<List<Version>, PageLinks, List<Person>>
    {
    }
}
