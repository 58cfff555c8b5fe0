/*
 * Gives typed HTTP clients a shared way to turn responses into results or exceptions. A derived
 * client passes its configuration, a logger and a client name, and that name tags both the logger
 * and every response exception. ExceptionMarshallerAsync builds an exception from a failed
 * response and lets the subclass drop it; otherwise it wraps, logs and throws it. The JSON path
 * deserializes with System.Text.Json and sends its failures through the same optional wrapper from
 * the configuration.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.HttpClient.Common.Exceptions;
using Autodesk.HttpClient.Common.ServiceConfiguration;
using Autodesk.Extensions;
using Microsoft.Extensions.Options;

namespace Autodesk.HttpClient.Common
{
    public abstract class ClientBase
    {
        private readonly string _clientName;
        private readonly BaseServiceConfiguration _serviceConfiguration;
        protected ClientBase(BaseServiceConfiguration serviceConfiguration, ILogger logger, string clientName)
        {
            _serviceConfiguration = serviceConfiguration;
            _clientName = clientName;
            // A null logger throws ArgumentNullException; otherwise every message from this client
            // is logged in a context carrying the client name.
            Logger = logger?.CreateContextLogger(new[] {_clientName}) ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Reads the configuration named after the client once; with no logger given, nothing is logged.
        /// </summary>
        protected ClientBase(IOptionsMonitor<BaseServiceConfiguration> optionsMonitor, string clientName)
            : this(optionsMonitor.Get(clientName), NoOpLogger.Instance, clientName)
        {
        }

        protected ILogger Logger { get; }

        /// <summary>
        /// Override to swallow chosen failures: returning true makes ExceptionMarshallerAsync
        /// return without logging or throwing.
        /// </summary>
        protected virtual bool ShouldIgnoreResponseMessageException(Exception ex) => false;

        protected async Task ExceptionMarshallerAsync(HttpResponseMessage msg)
        {
            var exception = await AutodeskExceptionBuilder.GetExceptionAsync(_clientName, msg).ConfigureAwait(false);

            if (ShouldIgnoreResponseMessageException(exception))
            {
                return;
            }

            var wrappedException = CreateWrappedException(exception, msg);
            ExceptionLogger.LogResponseException(Logger, msg, wrappedException);

            throw wrappedException;
        }

        protected Exception CreateWrappedException(Exception exception, HttpResponseMessage msg)
        {
            // With no ExceptionWrapper configured the exception comes back unchanged; otherwise
            // the delegate gets the request that produced the response and may return a different
            // exception.
            var exceptionWrapper = _serviceConfiguration.ExceptionWrapper;
            if (exceptionWrapper != null)
            {
                exception = exceptionWrapper(msg.RequestMessage, exception);
            }

            return exception;
        }

        protected virtual T DeserializeResponse<T>(string responsePayload, HttpResponseMessage responseMessage)
        {
            try
            {
                var deserializeType = JsonSerializer.Deserialize<T>(responsePayload, _defaultSerializerOptions);
                // A body such as "null" deserializes to null; raising JsonException here sends it
                // through the catch below, so it is reported as an invalid response carrying the
                // payload.
                _ = deserializeType ??
                    throw new JsonException("Deserialization returned null unexpectedly");

                return deserializeType;
            }
            catch (JsonException e)
            {
                throw AutodeskExceptionBuilder.CreateResponseExceptionForInvalidResponse(_clientName, responseMessage, responsePayload, e);
            }
        }

        protected async Task<T> DeserializeJsonAndWrapExceptionsAsync<T>(Task<HttpResponseMessage> responseTask)
        {
            var responseMessage = await responseTask.ConfigureAwait(false);

            // Reading the body sits inside the try, so a failed read and the invalid-response
            // exception from DeserializeResponse both get the configured wrapper; other exception
            // types escape unwrapped.
            try
            {
                var responsePayload = await responseMessage.Content.ReadAsStringAsync()
                    .ConfigureAwait(false);

                return DeserializeResponse<T>(responsePayload, responseMessage);
            }
            catch (Exception ex) when
            (
                ex is AutodeskHttpResponseException ||
                ex is HttpRequestException
            )
            {
                throw CreateWrappedException(ex, responseMessage);
            }
        }

        // Deserialization should ignore case of property names
        private static readonly JsonSerializerOptions _defaultSerializerOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true
        };
    }
}
