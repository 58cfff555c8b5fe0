/*
 * Result of GetProjectRelationshipsHub: ResourceIdentifier with SelfLinks and Person list.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetProjectRelationshipsHubResponse : ApiDocument<ResourceIdentifier,SelfLinks, List<Person>>
    {
    }

}
