using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Http;
using Autodesk.Http.Fluent.Implementation;
using Autodesk.Http.Pipeline;
using CloudServices;
using Melvitia.Http;
using Xunit;

namespace Melvitia.Http.Tests
{
    /// <summary>
    /// The context pipeline, the common handler and the default exception parser, on calls to the
    /// stand-in server on 127.0.0.1.
    /// </summary>
    public sealed class HttpPipelineTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly RecordingLogger _logger = new RecordingLogger();

        public void Dispose() => _server.Dispose();

        /// <summary>A handler that keeps the default step: pass the call on, throw a failure status.</summary>
        private sealed class ThrowingHandler : RestClientPipelineDelegatingHandler
        {
            public IRestClientContext? Seen { get; private set; }

            public override Task InvokeAsync(IRestClientContext context, CancellationToken cancellationToken)
            {
                Seen = context;
                return base.InvokeAsync(context, cancellationToken);
            }
        }

        private sealed class RecordingLogger : ILogger
        {
            public List<(LogType Type, string Text)> Entries { get; } = new List<(LogType, string)>();

            public void Log(LogType logType, string messageTemplate, params object[] propertyValues) => Log(logType, null, null, null, messageTemplate, propertyValues);

            public void Log(LogType logType, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues) => Log(logType, null, null, null, messageTemplate, propertyValues);

            public void Log(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues) => Log(logType, tags, customProperties, null, messageTemplate, propertyValues);

            public void Log(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, Exception ex, string messageTemplate, params object[] propertyValues)
            {
                lock (Entries)
                {
                    Entries.Add((logType, string.Format(messageTemplate, propertyValues)));
                }
            }

            public IPerformanceLog CreatePerformanceLog(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues) => NoOpLogger.Instance;

            public ILogger CreateContextLogger(IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>>? contextProperties = null) => this;

            public ILogger MergeLoggers(ILogger sourceLogger) => this;
        }

        private (HttpClient Client, ThrowingHandler Outer) CreateClient(string? userId = null)
        {
            var builder = new RestClientPipelineBuilder();
            var outer = new ThrowingHandler();
            builder.Pipeline.AddHandlerLast(outer);
            builder.Pipeline.AddHandlerLast(new CommonHttpPipelineHandler("Derivative", "Test_", _logger, userId, "x-request-id", "x-user-id"));
            return (new HttpClient(builder.BuildHandler()) { BaseAddress = _server.BaseAddress, Timeout = TimeSpan.FromSeconds(30) }, outer);
        }

        private static HttpRequestMessage Post(string path, string body, string? name = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
            if (name != null)
            {
                request.Properties[RestClientContext.RequestNameProperty] = name;
            }
            return request;
        }

        [Fact]
        public async Task ErrorResponseBecomesAnHttpResponseExceptionWithTheAnswer()
        {
            var (client, _) = CreateClient();
            using (client)
            {
                var ex = await Assert.ThrowsAsync<HttpResponseException>(() => client.SendAsync(Post("derivatives/GetManifest", "{\"urn\":\"urn:none\"}", "GetManifest")));

                Assert.Equal(HttpStatusCode.NotFound, ex.Response.StatusCode);
                Assert.Contains("Design urn:none was not found", await ex.Response.Content.ReadAsStringAsync());
                Assert.Equal("404 Not Found", new DefaultResponseExceptionParser().GetErrorSummary(ex));
                Assert.False(new DefaultResponseExceptionParser().HasMatchingInternalErrorCode(ex, "NOT_FOUND"));
                Assert.Contains(_logger.Entries, e => e.Type == LogType.Warning && e.Text.StartsWith("Derivative GetManifest ") && e.Text.Contains("answered 404"));
            }
        }

        [Fact]
        public async Task SuccessPassesThroughWithRequestAndUserIdsStamped()
        {
            var (client, outer) = CreateClient("user-7");
            using (client)
            {
                var request = Post("derivatives/RegisterDesign", "{\"body\":{\"design\":\"urn:d\"}}", "RegisterDesign");
                var response = await client.SendAsync(request);

                Assert.Equal(HttpStatusCode.Created, response.StatusCode);
                Assert.StartsWith("Test_", request.Headers.GetValues("x-request-id").Single());
                Assert.Equal("user-7", request.Headers.GetValues("x-user-id").Single());
                Assert.Same(response, outer.Seen!.ResponseContext.HttpResponse);
                Assert.Equal("RegisterDesign", outer.Seen.RequestContext.RequestName);
                Assert.Contains(_logger.Entries, e => e.Type == LogType.Info && e.Text.Contains("answered 201"));
            }
        }

        [Fact]
        public async Task CallersOwnRequestIdIsKept()
        {
            var (client, _) = CreateClient();
            using (client)
            {
                var request = Post("derivatives/RegisterDesign", "{\"body\":{\"design\":\"urn:e\"}}");
                request.Headers.Add("x-request-id", "mine-1");
                await client.SendAsync(request);

                Assert.Equal("mine-1", request.Headers.GetValues("x-request-id").Single());
                Assert.False(request.Headers.Contains("x-user-id"));
                Assert.Contains(_logger.Entries, e => e.Text.Contains("POST") && e.Text.Contains("(request id mine-1)"));
            }
        }

        [Fact]
        public void SummaryOfTheServiceIsPreferredToTheStatus()
        {
            var response = new HttpResponseMessage(HttpStatusCode.Conflict);
            var parser = new DefaultResponseExceptionParser();

            Assert.Equal("Item is locked", parser.GetErrorSummary(new FluentRestException(response, "Conflict", "Item is locked")));
            Assert.Equal("409 Conflict", parser.GetErrorSummary(new FluentRestException(response, "Conflict", "")));
        }
            private sealed class ThreeLeggedOptions : IHttpPipelineThreeLeggedOptions
        {
            public RestClientOptions RestClientOptions { get; set; } = new RestClientOptions();

            public Func<CancellationToken, Task<string>?> DesktopTokenProvider { get; set; } = null!;

            public Action DesktopTokenInvalidate { get; set; } = null!;

            public Autodesk.Http.CircuitBreaker.CircuitBreakerConfig CircuitBreaker { get; set; } = null!;

            public bool RetryAfter { get; set; }

            public int Retries { get; set; }
        }

        private sealed class TokenProvider : ITokenProvider
        {
            public int Invalidated { get; private set; }

            public string GetToken() => "token-" + Invalidated;

            public void InvalidateToken() => Invalidated++;
        }

        [Fact]
        public async Task CommonConfigurationSetsAddressTokenAndHandlersOfEveryBuiltPipeline()
        {
            var options = new ThreeLeggedOptions();
            var tokens = new TokenProvider();
            var exceptionHandler = new ThrowingHandler();
            CommonHttpPipelineConfiguration.ConfigureOptions(options, tokens, _logger, exceptionHandler, "Derivative", "Cfg_", "x-request-id", "x-user-id", "127.0.0.1", "derivatives");

            Assert.Equal("https", options.RestClientOptions.Host.Scheme);
            Assert.Equal("127.0.0.1", options.RestClientOptions.Host.Host);
            Assert.Equal("derivatives", options.RestClientOptions.Host.Path);
            Assert.Equal("token-0", await options.DesktopTokenProvider(CancellationToken.None)!);
            options.DesktopTokenInvalidate();
            Assert.Equal("token-1", await options.DesktopTokenProvider(CancellationToken.None)!);

            // The exception handler comes first and the common handler last, in front of the network.
            {
                var builder = new RestClientPipelineBuilder();
                builder.Pipeline.AddHandlerLast(new ThrowingHandler());
                foreach (var modify in options.RestClientOptions.PipelineModifiers)
                {
                    modify(builder.Pipeline, null!);
                }

                using var client = new HttpClient(builder.BuildHandler()) { BaseAddress = _server.BaseAddress, Timeout = TimeSpan.FromSeconds(30) };
                var request = Post("derivatives/GetManifest", "{\"urn\":\"urn:none\"}", "GetManifest");
                await Assert.ThrowsAsync<HttpResponseException>(() => client.SendAsync(request));

                Assert.Same(request, exceptionHandler.Seen!.RequestContext.HttpRequest);
                Assert.StartsWith("Cfg_", request.Headers.GetValues("x-request-id").Single());
            }

            Assert.Contains(_logger.Entries, e => e.Text.StartsWith("Derivative GetManifest ") && e.Text.Contains("answered 404"));
        }

        [Fact]
        public void HandlerAddedBeforeTheNetworkComesAfterTheOthers()
        {
            var builder = new RestClientPipelineBuilder();
            var first = new ThrowingHandler();
            var common = new CommonHttpPipelineHandler("Derivative", "T_", _logger, null, "x-request-id", "x-user-id");
            CommonHttpPipelineConfiguration.ConfigurePipeline(builder.Pipeline, common);
            builder.Pipeline.AddHandlerFirst(first);

            Assert.Same(first, builder.BuildHandler());
            Assert.Same(common, ((System.Net.Http.DelegatingHandler)first).InnerHandler);
            Assert.IsType<HttpHandler>(((System.Net.Http.DelegatingHandler)common).InnerHandler);
        }
    }
}
