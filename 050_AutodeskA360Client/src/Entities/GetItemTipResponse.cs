/*
 * Result of GetItemTip: a single Version with PageLinks and Person list.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetItemTipResponse : ApiDocument<Version, PageLinks, List<Person>>
    {
    }
}
