/*
 * Result of GetItemComments: Comment list with PageLinks and Person list.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetItemCommentsResponse : ApiDocument<List<Comment>, PageLinks, List<Person>>
    {
    }
}
