/*
 * Sends GET requests to the designdata routes of the Model Derivative service through an injected
 * fluent REST client, logging a debug entry with a per-operation event id before each request.
 * Each public method checks its request and its design URN, then builds the path from fixed
 * segments and the URN encoded with SafeUrlEncode_RFC6920, adds query items and sends no body.
 * Formats come back as deserialized JSON, the manifest is parsed into a Bubble.Manifest by
 * ManifestResponseMarshaller, and thumbnail and derivative content come back as streams. Every
 * method turns a failed response into an exception through GetModelDerivativeException. Nothing in
 * the class is region-specific, so the one type serves the US, EMEA and APAC interfaces alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Autodesk.Extensions.Conversion;
using Autodesk.Extensions.Logging;
using Autodesk.Forge.Model.Derivative.Client.Logging;
using Autodesk.Forge.Model.Derivative.Client.Entities;
using Autodesk.Http.Fluent;
using Microsoft.Extensions.Logging;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Fluent.Implementation;

namespace Autodesk.Forge.Model.Derivative.Client
{
    /// <summary>
    ///     Base client which uses a specific environment.
    /// </summary>
    public class ModelDerivativeClient : IModelDerivativeClientUS,
        IModelDerivativeClientEMEA, IModelDerivativeClientApac
    {
        /// <summary>
        /// Owned by this instance: Dispose disposes it, so a REST client shared with other code
        /// would be closed for those users too.
        /// </summary>
        private readonly IFluentRestClient _client;
        private readonly ILogger<ModelDerivativeClient> _logger;

        /// <summary>
        ///     Service client constructor.
        ///     Allows extending capabilities using REST clients
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="client">REST client instance.</param>
        public ModelDerivativeClient(ILogger<ModelDerivativeClient> logger, IFluentRestClient client)
        {
            Check.IsNotNull(client, nameof(client));
            Check.IsNotNull(logger, nameof(logger));
            _client = client;
            _logger = logger;
        }

        /// <summary>
        /// Dispose the underlying REST client.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because cleanup has already run through Dispose(true).
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Overrides should release their own resources and then call this. The REST client is
        /// released only when disposing is true, which is the path Dispose() takes.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _client?.Dispose();
            }
        }

        /// <summary>
        /// Gets the supported source and output formats.
        /// </summary>
        /// <param name="properties">Request-specific properties to be used during the pipeline execution.</param>
        /// <param name="cancellationToken">Token to cancel the request.</param>
        /// <returns>The supported formats.</returns>
        public async Task<JsonResponse<GetFormatsResponse>> GetFormats(
            IDictionary<string, object> properties = null, CancellationToken cancellationToken = default)
        {
            // Requests designdata/formats. It takes no URN, so there is nothing to validate, and
            // the body is deserialized into GetFormatsResponse.
            var req = await _client.BuildRequest(new CallerLocation(), _logger, LogId.GetFormats, "Getting formats")
                .GET
                .AddPathFragment("designdata")
                .AddPathFragment("formats")
                .SendingNoBody
                .WithProperties(properties)
                .WithExceptionOnFailure(async http =>
                {
                    // Supplies the exception for a failed request. The message prefix names the
                    // operation, and GetModelDerivativeException appends the response body to it.
                    var exception = await GetModelDerivativeException(http, "Could not get formats")
                        .ConfigureAwait(false);
                        
                    return exception;
                })
                .GetResponseAsync<GetFormatsResponse>(cancellationToken)
                .ConfigureAwait(false);
            return req;
        }

        /// <summary>
        /// Gets the thumbnail for the given design.
        /// </summary>
        /// <param name="request">The <see cref="GetThumbnailRequest" />.</param>
        /// <param name="properties">Request-specific properties to be used during the pipeline execution.</param>
        /// <param name="cancellationToken">Token to cancel the request.</param>
        /// <returns>The thumbnail</returns>
        public async Task<StreamResponse> GetThumbnail(
            GetThumbnailRequest request,
            IDictionary<string, object> properties = null,
            CancellationToken cancellationToken = default)
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.Urn, nameof(request.Urn));
            // The URN is logged as given but sent as one encoded path segment: designdata/{encoded
            // urn}/thumbnail, with width, height and scopes as query items.
            var req = await _client.BuildRequest(new CallerLocation(), _logger, LogId.GetThumbnail, "Streaming thumbnail of {DerivativesDesignId}", request.Urn)
                .GET
                .AddPathFragment("designdata")
                .AddPathFragment(request.Urn.ToString().SafeUrlEncode_RFC6920())
                .AddPathFragment("thumbnail")
                .QueryItem("width", request.Width)
                .QueryItem("height", request.Height)
                .QueryItem("scopes", request.Scopes)
                .SendingNoBody
                .WithProperties(properties)
                .WithExceptionOnFailure(async http =>
                {
                    var exception = await GetModelDerivativeException(http, "Could not get thumbnail")
                        .ConfigureAwait(false);
                    return exception;
                })
                .GetResponseAsStreamAsync(cancellationToken)
                .ConfigureAwait(false);
            return req;
        }

        public async Task<JsonResponse<Bubble.Manifest>> GetManifest(
            GetManifestRequest request, IDictionary<string, object> properties = null,
            CancellationToken cancellationToken = default)
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.Urn, nameof(request.Urn));
            // Produces designdata/{encoded urn}/manifest with the scopes and acmsession query
            // items. The response goes through ManifestResponseMarshaller, which loads the body
            // into a JObject and builds the result with Manifest.FromJson instead of plain
            // deserialization.
            var req = await _client.BuildRequest(new CallerLocation(), _logger, LogId.GetManifest, "Getting manifest of {DerivativesDesignId}", request.Urn)
                .GET
                .AddPathFragment("designdata")
                .AddPathFragment(request.Urn.ToString().SafeUrlEncode_RFC6920())
                .AddPathFragment("manifest")
                .QueryItem("scopes", request.Scopes)
                .QueryItem("acmsession", request.AcmSessionId)
                .SendingNoBody
                .WithProperties(properties)
                .WithExceptionOnFailure(async http =>
                {
                    var exception = await GetModelDerivativeException(http, "Could not get manifest")
                        .ConfigureAwait(false);
                    return exception;
                })
                .GetResponseAsync<Bubble.Manifest, ManifestResponseMarshaller>(cancellationToken)
                .ConfigureAwait(false);
            return req;
        }

        /// <summary>
        /// Downloading the specified model derivative.
        /// </summary>
        /// <param name="request">The <see cref="GetDerivativeRequest" />.</param>
        /// <param name="properties">Request-specific properties to be used during the pipeline execution.</param>
        /// <param name="cancellationToken">Token to cancel the request.</param>
        /// <returns>The derivative content.</returns>
        public async Task<StreamResponse> GetDerivative(
            GetDerivativeRequest request,
            IDictionary<string, object> properties = null,
            CancellationToken cancellationToken = default)
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNull(request.Urn, nameof(request.Urn));
            // The derivative URN is encoded differently from the design URN. Uri.EscapeDataString
            // percent-encodes ':' and '/', so the whole derivative URN stays a single segment
            // after "manifest". A Range of bytes 0 to 1023 becomes the header value
            // "bytes=0-1023". When Range is null, the value passed is null.
            var req = await _client
                .BuildRequest(new CallerLocation(), _logger, LogId.GetDerivative, "Getting derivative of {DerivativesDesignId}", request.Urn)
                .GET
                .AddPathFragment("designdata")
                .AddPathFragment(request.Urn.ToString().SafeUrlEncode_RFC6920())
                .AddPathFragment("manifest")
                .AddPathFragment(Uri.EscapeDataString(request.DerivativeUrn.ToString()))
                .QueryItem("scopes", request.Scopes)
                .SendingNoBody
                .WithHeader("Range", request.Range?.ToString())
                .WithProperties(properties)
                .WithExceptionOnFailure(async http =>
                {
                    var exception = await GetModelDerivativeException(http, "Could not get derivative")
                        .ConfigureAwait(false);
                    return exception;
                })
                .GetResponseAsStreamAsync(cancellationToken)
                .ConfigureAwait(false);
            return req;
        }

        /// <summary>
        /// Builds the exception for a failed response in this order: an Apigee-format error if
        /// ApigeeErrorParsing recognizes one, otherwise a ModelDerivativeException carrying the
        /// body and any troubleshooting summary.
        /// </summary>
        private async Task<FluentRestException> GetModelDerivativeException(System.Net.Http.HttpResponseMessage http, string message)
        {
            try
            {
                // A non-null result here is returned as it is, so the troubleshooting header and
                // the body are only examined when this parsing yields nothing.
                var exception = await ApigeeErrorParsing.TryCreateApigeeException(http).ConfigureAwait(false);
                if (exception is not null)
                    return exception;

                //Additional error handling
                string errorSummary = null;
                // Only the first value of the x-ads-troubleshooting header becomes the summary. If
                // the header is absent or has no values, the summary stays null.
                if (http.Headers.TryGetValues("x-ads-troubleshooting", out var errorSummaryEnumerable))
                {
                    // The values are materialized once so that Any and FirstOrDefault do not
                    // enumerate the header twice.
                    errorSummaryEnumerable = errorSummaryEnumerable.ToList();
                    if (errorSummaryEnumerable.Any())
                        errorSummary = errorSummaryEnumerable.FirstOrDefault();
                }

                // The body is read as text and embedded in the message, so a large error body
                // makes a long exception message.
                var body = await http.Content.ReadAsStringAsync().ConfigureAwait(false);

                // For example, a manifest failure with body {"x":1} gives the message "Could not
                // get manifest: {"x":1}".
                return new ModelDerivativeException(http, $"{message}: {body}", errorSummary);
            }
            catch (Exception ex)
            {
                // Any error raised while parsing, reading headers or reading the body is wrapped
                // as the inner exception. The failure handler therefore always returns an
                // exception instead of throwing one.
                return new ModelDerivativeException(http, $"{message}: Failed to parse response body in exception handling", ex);
            }
        }
    }
}
