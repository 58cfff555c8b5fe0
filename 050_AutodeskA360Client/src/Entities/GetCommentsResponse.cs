/*
 * ApiDocument over a Comment list, PageLinks and a Person list.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetCommentsResponse : ApiDocument<List<Comment>, PageLinks, List<Person>>
    {
    }
}
