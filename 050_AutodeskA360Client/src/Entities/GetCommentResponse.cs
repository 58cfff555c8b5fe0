/*
 * Result of GetComment: ApiDocument over Comment, SelfLinks and Person list.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetCommentResponse : ApiDocument<Comment, SelfLinks, List<Person>>
    {
    }
}
