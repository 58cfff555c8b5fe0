/*
 * Input for fetching every hub: caller identity, key/value filters and a page size, with no page
 * number.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetAllHubsRequest
    {
        public Impersonation Impersonation { get; set; }

        public IEnumerable<KeyValuePair<string, string>> Filters { get; set; }

        public int? PageSize { get; set; }
    }
}
