using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Derivatives.Client;
using Autodesk.Http;
using CloudServices;
using Melvitia.Derivative.Services;
using Melvitia.Derivative.Workflows;
using Melvitia.Derivative.Workflows.Handlers;
using Melvitia.Derivative.Workflows.Models;
using Melvitia.FileSystem.Common.Contracts.Currency;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Melvitia.Derivative.Tests
{
    /// <summary>
    /// The derivative connection and its translation workflows against the stand-in server on 127.0.0.1.
    /// </summary>
    public sealed class DerivativeConnectionTests : IDisposable
    {
        private readonly CloudServer _server = CloudServer.StartOnFreePort();
        private readonly string _output = Path.Combine(Path.GetTempPath(), "derivative-tests-" + Guid.NewGuid().ToString("N"));
        private readonly List<IDerivativesClient> _clients = new List<IDerivativesClient>();

        public void Dispose()
        {
            _clients.ForEach(c => c.Dispose());
            _server.Dispose();
            if (Directory.Exists(_output))
            {
                Directory.Delete(_output, true);
            }
        }

        /// <summary>A client as the program configures it: with the region header handler in its pipeline, unless told otherwise.</summary>
        private IDerivativesClient CreateClient(bool regionHandler = true)
        {
            var options = new DerivativesThreeLeggedOptions();
            options.RestClientOptions.Host = new UriFragment { Scheme = "http", Host = _server.BaseAddress.Authority, Path = "derivatives" };
            options.RestClientOptions.Timeout = TimeSpan.FromSeconds(30);
            if (regionHandler)
            {
                options.RestClientOptions.PipelineModifiers.Add((pipeline, _) => pipeline.AddHandlerLast(new DerivativeContentRegionHeaderHandler(NoOpLogger.Instance)));
            }
            var client = DerivativesClientFactory.Create(options);
            _clients.Add(client);
            return client;
        }

        private static IDerivativeConnection CreateConnection(IDerivativesClient client)
        {
            var logger = NoOpLogger.Instance;
            var exceptions = new DerivativeExceptionHandler(logger);
            var utility = new DerivativeUtilityService();
            var handlers = new ITranslationWorkflowHandler[]
            {
                new SvfTranslationHandler(client, new DerivativeRegionService(client), utility, exceptions, logger),
                new AtfxTranslationHandler(new AtfxExportBuilder(exceptions), new AtfxTranslationRegistrar(client, exceptions),
                    new AtfxStatusMonitor(client, exceptions), new AtfxFileProcessor(client, utility, exceptions), exceptions),
            };
            return new DerivativeConnection(client, new TranslationWorkflowFactory(handlers));
        }

        private async Task RegisterInRegionAsync(string design, string region)
        {
            using var http = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(_server.BaseAddress, "derivatives/RegisterDesign"))
            {
                Content = new StringContent(new JObject { ["body"] = new JObject { ["design"] = design } }.ToString(), Encoding.UTF8, "application/json"),
            };
            request.Headers.Add("region", region);
            (await http.SendAsync(request)).EnsureSuccessStatusCode();
        }

        [Fact]
        public void SvfTranslationDownloadsTheResourceAndItsPackage()
        {
            var connection = CreateConnection(CreateClient());
            connection.RegisterExportDesign("urn:design:svf", null, new JObject { ["svf"] = new JObject() }, false, null, null, CancellationToken.None);

            var result = connection.GetTranslateItem("urn:design:svf", "svf", _output, null, null, CancellationToken.None);

            Assert.Equal(TranslateItemResult.Completed, result);
            Assert.Equal("svf derivative of urn:design:svf", File.ReadAllText(Path.Combine(_output, "svf")));
            Assert.Equal("[\"svf\"]", File.ReadAllText(Path.Combine(_output, "files.json")));
            Assert.Contains(_server.Log, l => l == "POST /derivatives/GetViewingDerivative");
        }

        [Fact]
        public async Task ContentOfADesignInAnotherRegionComesOnlyWithTheRegionHeader()
        {
            await RegisterInRegionAsync("urn:design:emea", "EMEA");
            File.WriteAllText(Directory.CreateDirectory(_output).FullName + "/kept.txt", "mine");

            var without = CreateConnection(CreateClient(regionHandler: false)).GetTranslateItem("urn:design:emea", "SVF", _output, null, null, CancellationToken.None);

            Assert.Equal(TranslateItemResult.Failed, without);
            Assert.Equal(new[] { "kept.txt" }, Directory.GetFiles(_output).Select(Path.GetFileName));

            var with = CreateConnection(CreateClient()).GetTranslateItem("urn:design:emea", "SVF", _output, null, null, CancellationToken.None);

            Assert.Equal(TranslateItemResult.Completed, with);
            Assert.Equal("svf derivative of urn:design:emea", File.ReadAllText(Path.Combine(_output, "svf")));
        }

        [Fact]
        public async Task AtfxTranslationRegistersWaitsAndSavesTheExportUnderTheSourceName()
        {
            var connection = CreateConnection(CreateClient());
            var request = new TranslationRequest
            {
                DesignUrn = "urn:design:atfx",
                FileName = "part.ipt",
                TranslationType = "ATFX",
                OutputPath = Directory.CreateDirectory(_output).FullName,
                CustomParameters = new Dictionary<string, object> { ["advanced"] = "{\"units\":\"mm\"}" },
            };

            var (success, outputPath) = await connection.GetTranslateItemAsync(request);

            Assert.True(success);
            Assert.Equal(Path.Combine(_output, "part.atfx"), outputPath);
            Assert.Equal("atfx derivative of urn:design:atfx", File.ReadAllText(outputPath));
        }

        [Fact]
        public void ExportRegistrationIsFoundInTheManifestByItsOptionsAndDownloaded()
        {
            var connection = CreateConnection(CreateClient());
            var exportTo = new JObject { ["to"] = new JArray(new JObject { ["type"] = "atfx", ["advanced"] = new JObject { ["advanced_options_id"] = "opts1" } }) };

            var registered = connection.RegisterExportDesign("urn:design:export", null, exportTo, false, null, "wipdm", CancellationToken.None);
            var items = new DesignManifestParser().Parse(connection.GetExportManifestRaw("urn:design:export", "wipdm", CancellationToken.None), "ATFX", "opts1").ToList();
            using var content = new MemoryStream();
            var downloaded = connection.GetDerivativeContent(Uri.EscapeDataString(items.Single().Urn!), content, "wipdm", CancellationToken.None);

            Assert.Equal("created", registered.Body!.Result);
            Assert.Equal("success", items.Single().Status);
            Assert.True(downloaded);
            Assert.Equal("atfx derivative of urn:design:export", Encoding.UTF8.GetString(content.ToArray()));
            Assert.Empty(new DesignManifestParser().Parse(connection.GetExportManifestRaw("urn:design:export", "wipdm", CancellationToken.None), "ATFX", "other"));
        }

        [Fact]
        public async Task ThumbnailThatTheServiceDoesNotMakeIsNone()
        {
            var connection = CreateConnection(CreateClient());
            connection.RegisterExportDesign("urn:design:thumb", null, null, false, null, null, CancellationToken.None);

            Assert.Null(await connection.GetThumbnailAsync("urn:design:thumb", 200, CancellationToken.None));
            Assert.Contains(_server.Log, l => l == "POST /derivatives/GetThumbnail");
        }

        [Fact]
        public void TranslationTypeWithoutWorkflowIsAnErrorAndNotSent()
        {
            var connection = CreateConnection(CreateClient());

            Assert.Equal(TranslateItemResult.Error, connection.GetTranslateItem("urn:design:x", "OBJ", _output, null, null, CancellationToken.None));
            Assert.Equal(TranslateItemResult.Ignored, connection.GetTranslateItem("", "SVF", _output, null, null, CancellationToken.None));
            Assert.Empty(_server.Log);
        }

        [Fact]
        public async Task ErrorSummaryPrefersTheDerivativesClientsMessage()
        {
            var parser = new DerivativeExceptionParser();
            var failed = await Assert.ThrowsAsync<DerivativesClientException>(() => CreateClient().RegisterDesign(new Autodesk.Derivatives.Client.Entities.RegisterDesignRequest()));
            var plain = new HttpResponseException(new HttpResponseMessage(HttpStatusCode.NotFound));

            Assert.Equal("RegisterDesign failed with 400 BadRequest.", parser.GetErrorSummary(failed));
            Assert.Equal("404 Not Found", parser.GetErrorSummary(plain));
            Assert.Null(DerivativeExceptionParser.TryGetDerivativeInternalErrorMessage(plain));
        }
    }
}
