/*
 * Paged and all-pages forms of a hub-projects request. The all-pages form has no PageNum and
 * converts into the paged form.
 */
namespace Autodesk.A360.Client.Entities
{
    public class GetHubProjectsRequest : IPageable
    {
        public GetHubProjectsRequest() { }
        /// <summary>
        /// Copies Impersonation, HubId and PageSize and leaves PageNum null; a null argument throws
        /// NullReferenceException.
        /// </summary>
        public GetHubProjectsRequest(GetAllHubProjectsRequest getAllHubProjectsRequest)
        {
            Impersonation = getAllHubProjectsRequest.Impersonation;
            HubId = getAllHubProjectsRequest.HubId;
            PageSize = getAllHubProjectsRequest.PageSize;
        }

        public Impersonation Impersonation { get; set; }
        public string HubId { get; set; }
        public int? PageSize { get; set; }
        public int? PageNum { get; set; }
    }

    public class GetAllHubProjectsRequest
    {
        public Impersonation Impersonation { get; set; }
        public string HubId { get; set; }
        public int? PageSize { get; set; }
    }
}
