/*
 * Result of GetCommentVersion: ApiDocument over Version, SelfLinks and Person list.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetCommentVersionResponse : ApiDocument<Version, SelfLinks, List<Person>>
    {
    }
}
