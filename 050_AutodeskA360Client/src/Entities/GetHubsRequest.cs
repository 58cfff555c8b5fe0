/*
 * Paged hubs request, built either directly or from GetAllHubsRequest.
 */
using System.Collections.Generic;

namespace Autodesk.A360.Client.Entities
{
    public class GetHubsRequest : IPageable
    {
        public GetHubsRequest() { }
        /// <summary>
        /// Copies identity and PageSize and shares the same Filters sequence instance instead of
        /// copying it; PageNum stays null.
        /// </summary>
        public GetHubsRequest(GetAllHubsRequest getAllHubsRequest)
        {
            Impersonation = getAllHubsRequest.Impersonation;
            PageSize = getAllHubsRequest.PageSize;
            Filters = getAllHubsRequest.Filters;
        }

        public Impersonation Impersonation { get; set; }

        public IEnumerable<KeyValuePair<string, string>> Filters { get; set; }

        public int? PageSize { get; set; }
        public int? PageNum { get; set; }
    }

}
