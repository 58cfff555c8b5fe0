/*
 * Fetches hubs and projects from the Common Workspace service through a named HttpClient. Each
 * request carries a request id header, an optional test-environment header, caller context and a
 * bearer token from the configured desktop authenticator. The list calls request the first page
 * with limit 200 and offset 0. They then pass that page's pagination info to
 * GetAdditionalPagesAsync, which follows each next URL until none remains, and all pages are
 * wrapped together in one response. Failures go through ExceptionMarshallerAsync and the base
 * class's deserialization wrapper.
 */
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Autodesk.Common.Logging;
using Autodesk.Common;
using Autodesk.Extensions;
using Autodesk.HttpClient.Common;
using Autodesk.HttpClient.Common.ServiceConfiguration;
using Autodesk.HttpClient.CommonWorkspace.Requests;
using Autodesk.HttpClient.CommonWorkspace.Responses;
using Autodesk.HttpClient.CommonWorkspace.JsonDeserialization.Entities;
using Microsoft.Extensions.Options;
using FluentHttpClient;
using System.Collections.Generic;

namespace Autodesk.HttpClient.CommonWorkspace
{
    public sealed class CommonWorkspaceClient : Autodesk.HttpClient.Common.ClientBase, ICommonWorkspaceClient
    {
        /// <summary>
        /// The identifier used for making HttpClients in the HttpClientFactory
        /// </summary>
        public const string ClientName = "CommonWorkspace";

        public static string AnalyticsId => "CWS";

        /// <summary>
        /// Explicit interface member that returns the same static value, so callers see one id
        /// whether they go through the interface or the type.
        /// </summary>
        string ICommonWorkspaceClient.AnalyticsId => AnalyticsId;

        /// <summary>
        /// Created once from the factory under ClientName. GetAdditionalPagesAsync reads its
        /// BaseAddress to turn absolute next URLs back into relative routes.
        /// </summary>
        private readonly System.Net.Http.HttpClient _httpClient;
        /// <summary>
        /// Kept for its DesktopAuthenticator, which is asked for a token on every request.
        /// </summary>
        private readonly CommonWorkspaceThreeLeggedServiceConfiguration _options;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="factory"></param>
        /// <param name="options"></param>
        /// <param name="logger"></param>

        public CommonWorkspaceClient(
            IHttpClientFactory factory,
            IOptions<CommonWorkspaceThreeLeggedServiceConfiguration> options,
            ILogger logger) : base(options.Value, logger, ClientName)
        {
            Check.IsNotNull(factory, nameof(factory));
            Check.IsNotNull(options, nameof(options));

            _options = options.Value;

            // Uses the same name passed to the base constructor, so the factory applies the named
            // registration for this service.
            _httpClient = factory.CreateClient(ClientName);
        }

        /// <summary>
        /// Get hubs from common workspace
        /// </summary>
        public async Task<GetHubsResponse> GetHubsAsync(GetHubsRequest request, CancellationToken token = default)
        {
            Logger.Log(LogType.Debug, "GetHubsAsync: requesting hubs");

            // Only the first page is requested here, with limit 200 as the largest page size.
            // Later pages add no limit or offset of their own; they reuse the query carried in the
            // server's next URL.
            var task = _httpClient.UsingRoute($"hubs")
                                  .WithRequestIdHeader(request.RequestId)
                                  .WithTestEnvHeader(request.AppTestEnvironment)
                                  .WithNonEmptyQueryParam("filter[source]", request.SourceFilter)
                                  .WithQueryParam("limit", 200) // the default is 10, whereas the maximum is 200
                                  .WithQueryParam("offset", 0)
                                  .WithOAuthBearerToken(GetAuthToken())
                                  .WithCallerContext()
                                  .SendAsync(HttpMethod.Get, token)
                                  .OnFailureAsync(ExceptionMarshallerAsync);

            var response = await DeserializeJsonAndWrapExceptionsAsync<JsonDeserialization.GetHubsResponse>(task).ConfigureAwait(false);

            // Runs even when the first page has no next URL. In that case it returns an empty list
            // and hubsArray holds one element.
            var additionalPages = await GetAdditionalPagesAsync<JsonDeserialization.GetHubsResponse>(response.Pagination, request, token);

            // The first page stays at index 0, followed by later pages in fetch order. Union also
            // drops any page that compares equal to an earlier one.
            var hubsArray = new JsonDeserialization.GetHubsResponse[] { response }.Union(additionalPages).ToArray();

            Logger.Log(LogType.Debug, "GetHubsAsync complete: pageCount={PageCount}", hubsArray.Length);

            return new GetHubsResponse(hubsArray);
        }

        /// <summary>
        /// Get projects from common workspace
        /// </summary>
        public async Task<GetProjectsResponse> GetProjectsAsync(GetProjectsRequest request, CancellationToken token = default)
        {
            Logger.Log(LogType.Debug, "GetProjectsAsync: requesting projects");

            // Follows the same paging scheme as GetHubsAsync, adding an optional hub filter and
            // sending caseSensitive as false.
            var task = _httpClient
                .UsingRoute("projects")
                .WithRequestIdHeader(request.RequestId)
                .WithTestEnvHeader(request.AppTestEnvironment)
                .WithNonEmptyQueryParam("filter[hubUrn]", request.HubFilter)
                .WithNonEmptyQueryParam("filter[source]", request.SourceFilter)
                .WithQueryParam("limit", 200) // the default is 10, whereas the maximum is 200
                .WithQueryParam("offset", 0)
                .WithQueryParam("caseSensitive", false)
                .WithOAuthBearerToken(GetAuthToken())
                .WithCallerContext()
                .SendAsync(HttpMethod.Get, token)
                .OnFailureAsync(ExceptionMarshallerAsync);

            var response = await DeserializeJsonAndWrapExceptionsAsync<JsonDeserialization.GetProjectsResponse>(task).ConfigureAwait(false);

            var additionalPages = await GetAdditionalPagesAsync<JsonDeserialization.GetProjectsResponse>(response.Pagination, request, token);

            var projectsArray = new[] { response }.Union(additionalPages).ToArray();

            Logger.Log(LogType.Debug, "GetProjectsAsync complete: pageCount={PageCount}", projectsArray.Length);

            return new GetProjectsResponse(projectsArray);
        }

        /// <summary>
        /// Get a single project from common workspace
        /// </summary>
        public async Task<Responses.Entities.GetProjectResponse> GetProjectAsync(GetProjectRequest request, CancellationToken token = default)
        {
            // Builds the route projects/{ProjectUrn} and issues a single GET; no pagination is
            // followed.
            var task = _httpClient
                .UsingRoute("projects")
                .WithRequestIdHeader(request.RequestId)
                .WithTestEnvHeader(request.AppTestEnvironment)
                .UsingRoutePart(request.ProjectUrn)
                .WithOAuthBearerToken(GetAuthToken())
                .WithCallerContext()
                .GetAsync(token)
                .OnFailureAsync(ExceptionMarshallerAsync);

            var response = await DeserializeJsonAndWrapExceptionsAsync<Autodesk.HttpClient.CommonWorkspace.JsonDeserialization.GetProjectResponse>(task).ConfigureAwait(false);

            return new Responses.Entities.GetProjectResponse(response);
        }

        // Common Workspace paginates all its endpoint responses. So the main request function only gets a single page.
        // We need to iterate over all pages, querying as we go. This function assumes that the caller has already handled
        // the first page, then passes us the Pagination object contained withing the first response.
        private async Task<IEnumerable<T>> GetAdditionalPagesAsync<T>(PaginationInfo pagination, ICommonWorkspaceRequest request, CancellationToken ct = default) where T : JsonDeserialization.PaginationResponseBase
        {
            var additionalPages = new List<T>();
            // Counts the first page as 1, so the first page fetched here is logged as page 2, the
            // next as page 3.
            var pageNumber = 1; // The caller already handled page zero
            while (pagination.NextUrl != null)
            {
                // Checked before each request, so cancellation can stop paging between pages as
                // well as inside SendAsync.
                ct.ThrowIfCancellationRequested();

                // Strips the client's base address so the route becomes relative. For example,
                // base "B/" and next "B/hubs?offset=200" give "hubs?offset=200".
                var uri = pagination.NextUrl.AbsoluteUri.Replace(_httpClient.BaseAddress.AbsoluteUri, "");

                // Adds no query parameters because the relative route already carries the server's
                // paging query.
                var task = _httpClient.UsingRoute(uri)
                                      .WithRequestIdHeader(request.RequestId)
                                      .WithTestEnvHeader(request.AppTestEnvironment)
                                      .WithOAuthBearerToken(GetAuthToken())
                                      .WithCallerContext()
                                      .SendAsync(HttpMethod.Get, ct)
                                      .OnFailureAsync(ExceptionMarshallerAsync);

                var additionalPage = await DeserializeJsonAndWrapExceptionsAsync<T>(task).ConfigureAwait(false);
                additionalPages.Add(additionalPage);
                Logger.Log(LogType.Debug, "GetAdditionalPagesAsync: fetched page {Page}, cumulativeAdditionalPages={CumulativePages}", ++pageNumber, additionalPages.Count);

                // The new page's pagination decides whether the loop continues.
                pagination = additionalPage.Pagination;
            }

            return additionalPages;
        }

        private string GetAuthToken()
        {
            // Called for every request, so each page carries whatever token the authenticator
            // returns at that moment.
            return _options.DesktopAuthenticator.GetAuthToken();
        }
    }

    internal static class CommonWorkspaceClientExtensions
    {
        /// <summary>
        /// Adds x-app-test-env only when env is non-null; an empty string still adds the header
        /// with an empty value.
        /// </summary>
        public static RestRequestBuilder WithTestEnvHeader(this RestRequestBuilder builder, string? env)
        {
            if (env != null)
            {
                return builder.WithHeader("x-app-test-env", env);
            }
            else
            {
                return builder;
            }
        }
    }
}
