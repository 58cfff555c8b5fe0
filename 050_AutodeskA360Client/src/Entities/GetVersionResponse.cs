/*
 * Result of GetVersion: ApiDocument over Version, SelfLinks and Person list.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetVersionResponse : ApiDocument<Version, SelfLinks, List<Person>>
    {

    }
}
