/*
 * Wraps the A360 REST client for listing hubs and hub projects. The constructor registers
 * three-legged client options in a private service collection: host parts taken from the given
 * URI, a 100-second timeout, a pipeline hook, and token callbacks bound to the supplied
 * authentication. It then builds the provider and resolves the client once. Each public query
 * builds a paged request, blocks on its result and wraps the response body in a result object.
 * ConfigurePipeline runs for each pipeline the client builds and adds handlers for request
 * translation, concurrency limiting and logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.A360.Client;
using Autodesk.A360.Client.Entities;
using Autodesk.DM.Wip;
using Autodesk.DM.Wip.Operations;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.Pipeline;
using Autodesk.Http.Retry;
using Melvitia.Common.Utilities.ExtensionMethods;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using ServicePointManager = System.Net.ServicePointManager;

namespace Melvitia.Connector.Forge.Common.Connections.A360
{
    /// <inheritdoc />
    public class A360Connection : IA360Connection
    {
        private const string _editionFilterKey = "edition";

        private readonly ServiceCollection _services;

        private readonly Logger _logger;

        private readonly string _requestIdPrefix;

        /// <summary>
        /// Resolved once in the constructor and shared by every query.
        /// </summary>
        internal IA360Client _client;

        /// <summary>
        /// Creates an instance of <seealso cref="A360Connection"/>
        /// </summary>
        /// <param name="authentication">authentication object for making authenticated requests using this class</param>
        /// <param name="a360Uri">uri of A360 service</param>
        /// <param name="requestIdPrefix">prefix for request id</param>
        public A360Connection(IAuthentication authentication, Uri a360Uri, string requestIdPrefix)
        {
            _services = new ServiceCollection();
            _logger = new Logger();
            _requestIdPrefix = requestIdPrefix;
            
            // Registered under Options.DefaultName, so these values configure the default, unnamed
            // A360ThreeLeggedOptions instance.
            _services.AddSingleton<IConfigureOptions<A360ThreeLeggedOptions>>(serviceProvider =>
            new ConfigureNamedOptions<A360ThreeLeggedOptions>(
                Options.DefaultName, options => 
                {
                    options.RestClientOptions = new Autodesk.Http.RestClientOptions
                    {
                        Host = new Autodesk.Http.UriFragment
                        {
                            Host = a360Uri.Host,
                            Scheme = a360Uri.Scheme,
                            Path = a360Uri.PathAndQuery
                        },
                        Authorization = new Autodesk.Http.GlobalSettings.AuthorizationOptions(),
                        Timeout = TimeSpan.FromSeconds(100D)

                    };
                    // The modifier ignores its second argument and adds this connection's handlers
                    // to each pipeline the client builds.
                    options.RestClientOptions.PipelineModifiers.Add((pipeline, lsp) => ConfigurePipeline(pipeline));
                    // Asks authentication for a bearer token with false first. Only if that result
                    // is null or whitespace does it ask again with true, and the second result is
                    // returned even if it is also blank.
                    options.DesktopTokenProvider = (cancellationToken) =>
                    {
                        var tokenBearerString = authentication.GetBearerToken(false);
                        if (string.IsNullOrWhiteSpace(tokenBearerString))
                        {
                            tokenBearerString = authentication.GetBearerToken(true);
                        }
                        return Task.FromResult(tokenBearerString);
                    };
                    // Called by the client to invalidate the current token; it requests an
                    // immediate OAuth2 refresh.
                    options.DesktopTokenInvalidate = () => authentication.RefreshOAuth2Token(refreshImmediately: true);
                }));
            _services.AddA360ClientThreeLegged();
            
            // Every registration must come before BuildServiceProvider, because services added to
            // _services afterwards are not seen by this provider.
            var provider = _services.BuildServiceProvider();
            _client = provider.GetRequiredService<IA360Client>();
        }

        /// <inheritdoc />
        public GetHubsResult GetHubs(GetHubsOptions options)
        {
            //Create editions filter
            var editions = options.Editions;

            // Requests hubs in pages of 50 and sends the edition filter only when at least one
            // edition is given. Editions must not be null, since Any is called on it. The call
            // then blocks until the response body arrives.
            var getAllHubsRequest = new GetAllHubsRequest
            {
                PageSize = 50,
                Filters = editions.Any()
                        ? new[] { CreateEditionsFilter(editions) }
                        : Enumerable.Empty<KeyValuePair<string, string>>()
            };

            //Fetch all Hubs
            var resultApiDocument = _client.GetAllHubs(getAllHubsRequest, options.CancellationToken)
                                               .GetSynchronousResult().Body;

            // The response's included data becomes People, and GetHubsResult turns null hubs or
            // people into empty lists.
            return new GetHubsResult(resultApiDocument.Resources, resultApiDocument.Included);
        }

        /// <inheritdoc />
        public IEnumerable<Project> GetProjects(string hubId, CancellationToken cancellationToken)
        {
            // Discards the folders and persons that come with the projects.
            return GetProjectsWithIncludedData(hubId, cancellationToken).Projects;
        }

        /// <inheritdoc />
        public ProjectsWithIncludedData GetProjectsWithIncludedData(string hubId, CancellationToken cancellationToken)
        {
            // Asks for the given hub's projects in pages of 200 and blocks on the response.
            var getAllHubProjectsRequest = new GetAllHubProjectsRequest
            {
                PageSize = 200,
                HubId = hubId
            };
            var response = _client.GetAllHubProjects(getAllHubProjectsRequest, cancellationToken).GetSynchronousResult().Body;
            return new ProjectsWithIncludedData(response);
        }

        /// <summary>
        /// The GetHubsResponse from GetHubs method call
        /// </summary>
        public sealed class GetHubsResult
        {
            internal GetHubsResult(IEnumerable<Hub> hubs, IEnumerable<Person> people)
            {
                Hubs = hubs ?? new List<Hub>();
                People = people ?? new List<Person>();
            }

            public IEnumerable<Hub> Hubs { get; }
            public IEnumerable<Person> People { get; }
        }

        /// <summary>
        ///  Option for GetHubs api call; includes the arguments for this api call
        /// </summary>
        public sealed class GetHubsOptions
        {
            // Constructor for reflection.
            public GetHubsOptions()
            {
            }

            public CancellationToken CancellationToken { get; set; } = CancellationToken.None;
            /// <summary>
            /// Defaults to no editions, which makes GetHubs send no edition filter; setting it to
            /// null makes GetHubs throw.
            /// </summary>
            public IEnumerable<string> Editions { get; set; } = Enumerable.Empty<string>();
        }

        /// <summary>
        /// Configures a pipeline.
        /// </summary>
        /// <param name="pipeline">The pipeline to configure.</param>
        private void ConfigurePipeline(IRestClientPipeline pipeline)
        {
            // Translates HTTP failures under the A360 service name and uses A360ExceptionParser
            // for internal error codes.
            pipeline.AddHandlerFirst(new HttpRequestTranslationHandler(serviceName: "A360", exceptionParser: new A360ExceptionParser()));
            // Caps concurrent requests at ServicePointManager's process-wide default connection
            // limit, read when the pipeline is configured.
            var concurrencyControlHandler = new ConcurrencyControlHandler(concurrencyLimit: ServicePointManager.DefaultConnectionLimit);
            pipeline.AddHandlerFirst(concurrencyControlHandler);
            // Placed directly before HttpHandler and given the request id prefix and this
            // connection's logger.
            pipeline.AddHandlerBefore<HttpHandler>(new CommonPipelineHandler(ServiceNames.A360ConnectionApi, _requestIdPrefix, _logger));
        }

        private static KeyValuePair<string, string> CreateEditionsFilter(IEnumerable<string> editions)
        {
            // Example: editions ["a", "b"] become the pair ("edition", "a,b").
            var commaSeparatedValues = string.Join(",", editions);
            return new KeyValuePair<string, string>(_editionFilterKey, commaSeparatedValues);
        }
    }

    /// <summary>
    /// Exception parser for A360 specific handling logic
    /// </summary>
    class A360ExceptionParser : IHttpResponseExceptionParser
    {
        /// <summary>
        /// Translates the HttpResponseException based on the http error response
        /// </summary>
        /// <param name="httpResponseException">The HttpResponseException for the request. This parameter
        /// may be null if the exception is a result of network connectivity loss.</param>
        /// <returns>Internal error code string</returns>
        public string GetInternalErrorCode(Autodesk.Http.HttpResponseException httpResponseException)
        {
            // No internal error code is derived from A360 responses; this parser always returns
            // null.
            return null;
        }
    }

    /// <summary>
    /// Encapsulates multiple entities returned by the GET /hubs/{hub_id}/projects REST call
    /// </summary>
    public class ProjectsWithIncludedData
    {
        public IEnumerable<Project> Projects { get; }
        public IEnumerable<Folder> Folders { get; }
        public IEnumerable<Person> Persons { get; }

        /// <summary>
        /// Takes projects from Resources, and folders and persons from Included, so
        /// response.Included must not be null.
        /// </summary>
        public ProjectsWithIncludedData(GetHubProjectsResponse response)
        {
            Projects = response.Resources;
            Folders = response.Included.Folders;
            Persons = response.Included.Persons;
        }

        public ProjectsWithIncludedData(IEnumerable<Project> projects, IEnumerable<Folder> folders, IEnumerable<Person> persons)
        {
            Projects = projects;
            Folders = folders;
            Persons = persons;
        }
    }
}
