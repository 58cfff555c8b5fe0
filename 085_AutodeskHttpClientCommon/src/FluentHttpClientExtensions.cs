/*
 * Extends the FluentHttpClient request builder with route, query, header and caller-context
 * helpers, plus a Newtonsoft-based JSON reader for response tasks. WithCallerContext stores the
 * calling method's name on the request under the property key that CommonMessageHandler logs and
 * that DeserializeJsonAndWrapExceptionsAsync puts into its exception. It must therefore run before
 * the request is sent for either of them to see the name.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.HttpClient.Common.Exceptions;
using Autodesk.HttpClient.Common.HttpClientHandlers;
using FluentHttpClient;
using Newtonsoft.Json;

namespace Autodesk.HttpClient.Common
{
    public static class FluentHttpClientExtensions
    {
        public static async Task<HttpResponseMessage> PatchAsync(this RestRequestBuilder builder, CancellationToken? token = null) =>
            await builder.SendAsync(new HttpMethod("PATCH"), token)
                .ConfigureAwait(false);

        /// <summary>
        /// Reads the body as JSON; a body that can't be read, or "null", becomes a response exception
        /// named after the request's caller context.
        /// </summary>
        public static async Task<T> DeserializeJsonAndWrapExceptionsAsync<T>(this Task<HttpResponseMessage> responseTask)
        {
            var responseMessage = await responseTask.ConfigureAwait(false);
            // The body is read outside the try, so a failure while reading is not turned into the
            // response exception below.
            var responsePayload = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
            try
            {
                return JsonConvert.DeserializeObject<T>(responsePayload) ?? throw new JsonException("Deserialization returned null unexpectedly");
            }
            catch (JsonException ex)
            {
                object? requestName = null;
                // With no request, no stored name or a non-string value, the exception gets an
                // empty name.
                responseMessage.RequestMessage?.Properties.TryGetValue(CommonMessageHandler.RequestNameProperty, out requestName);
                throw AutodeskExceptionBuilder.CreateResponseExceptionForInvalidResponse(requestName as string ?? string.Empty, responseMessage, responsePayload, ex);
            }
        }

        public static RestRequestBuilder UsingRoute(this System.Net.Http.HttpClient client, Uri routeUrl)
        {
            return client.UsingRoute(routeUrl.AbsoluteUri);
        }

        public static RestRequestBuilder UsingRoutePart(this RestRequestBuilder builder, string value)
        {
            builder.Route += $"/{value}";
            return builder;
        }

        public static RestRequestBuilder WithNonEmptyQueryParam(this RestRequestBuilder builder, string key, string value)
        {
            // Null or empty values add no parameter at all rather than an empty key=.
            return string.IsNullOrEmpty(value) ? builder : builder.WithQueryParam(key, value);
        }

        public static RestRequestBuilder WithQueryParam(this RestRequestBuilder builder, string key, int value)
        {
            return builder.WithQueryParam(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static RestRequestBuilder WithQueryParam(this RestRequestBuilder builder, string key, bool value)
        {
            // Invariant formatting gives True or False, and digits that do not depend on culture.
            return builder.WithQueryParam(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static RestRequestBuilder WithCallerContext(this RestRequestBuilder builder, [CallerMemberName] string memberName = "")
        {
            // Add on the properties dictionary throws if the key is already there, so call this at
            // most once per request.
            builder.Request.Properties.Add(CommonMessageHandler.RequestNameProperty, memberName);
            return builder;
        }

        public static RestRequestBuilder WithRequestIdHeader(this RestRequestBuilder builder, string? requestId)
        {
            // Only null skips the header; an empty string is still sent.
            return requestId == null ? builder : builder.WithHeader("x-request-id", requestId);
        }

        public static RestRequestBuilder WithJsonAcceptHeader(this RestRequestBuilder builder)
        {
            return builder.WithHeader("Accept", "application/json");
        }

        public static RestRequestBuilder WithGzipAcceptEncodingHeader(this RestRequestBuilder builder)
        {
            return builder.WithHeader("Accept-Encoding", "gzip");
        }
    }
}
