using Melvitia.Common.Contracts.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Melvitia.Server.Core.Exceptions
{
    /// <summary>
    /// Adds HTTP details read from the inner exception's Data entries with the
    /// HttpExpectedException. prefix, and records them in the log custom properties.
    /// </summary>
    [Serializable]
    public class ExpectedHttpProviderException : ExpectedProviderException, IExpectedHttpException
    {
        private const string HttpPrefix = "HttpExpectedException.";
        private const string HttpRequestKey = HttpPrefix + "HttpRequest";
        private const string HttpResponseKey = HttpPrefix + "HttpResponse";
        private const string ServiceKey = HttpPrefix + "Service";
        private const string EndpointKey = HttpPrefix + "Endpoint";
        private const string InternalErrorCodeKey = HttpPrefix + "InternalErrorCode";

        public ExpectedHttpProviderException(
            Guid providerId,
            string providerName,
            Exception innerException,
            string customMessage) : base(providerId, providerName, innerException, customMessage)
        {
            // One key with the prefix is enough to enter this block; every field is still read
            // only when its own key is present.
            if (innerException != null && IsExpectedHttpException(innerException))
            {
                if (innerException.Data.Contains(HttpRequestKey))
                {
                    // A request entry that is present but not a string becomes empty; an absent
                    // entry keeps the property's default.
                    HttpRequest = innerException.Data[HttpRequestKey] as string ?? string.Empty;
                }

                if (innerException.Data.Contains(HttpResponseKey))
                {
                    HttpResponse = innerException.Data[HttpResponseKey] as string;
                }

                if (innerException.Data.Contains(ServiceKey))
                {
                    Service = innerException.Data[ServiceKey] as string ?? string.Empty;
                }

                if (innerException.Data.Contains(EndpointKey))
                {
                    var endpoint = innerException.Data[EndpointKey] as string;
                    if (!string.IsNullOrWhiteSpace(endpoint))
                    {
                        // Throws UriFormatException if the stored endpoint text is not a valid
                        // absolute URI, so a bad Data entry fails the constructor.
                        Endpoint = new Uri(endpoint);
                    }
                }

                if (innerException.Data.Contains(InternalErrorCodeKey))
                {
                    InternalErrorCode = innerException.Data[InternalErrorCodeKey] as string;
                }

                // Add the fields as CustomProperties
                var customProperties = CustomProperties?.ToList() ?? new List<KeyValuePair<string, string>>();
                if (HttpRequest != null)
                {
                    customProperties.Add(new KeyValuePair<string, string>(HttpRequestKey, HttpRequest));
                }

                if (HttpResponse != null)
                {
                    customProperties.Add(new KeyValuePair<string, string>(HttpResponseKey, HttpResponse));
                }

                if (Service != null)
                {
                    customProperties.Add(new KeyValuePair<string, string>(ServiceKey, Service));
                }

                if (Endpoint != null)
                {
                    customProperties.Add(new KeyValuePair<string, string>(EndpointKey, Endpoint.ToString()));
                }

                if (InternalErrorCode != null)
                {
                    customProperties.Add(new KeyValuePair<string, string>(InternalErrorCodeKey, InternalErrorCode));
                }

                CustomProperties = customProperties;
            }
        }

        protected ExpectedHttpProviderException(
            SerializationInfo serializationInfo,
            StreamingContext context) : base(serializationInfo, context)
        {
            // Older payloads without these keys give null, and request and service are then
            // normalised to empty.
            HttpRequest = TryGetString(serializationInfo, HttpRequestKey) ?? string.Empty;
            HttpResponse = TryGetString(serializationInfo, HttpResponseKey);
            Service = TryGetString(serializationInfo, ServiceKey) ?? string.Empty;

            var urlOfEndpoint = TryGetString(serializationInfo, EndpointKey);
            // GetObjectData writes an empty string for a null endpoint; TryCreate turns that back
            // into null.
            Endpoint = Uri.TryCreate(urlOfEndpoint, UriKind.Absolute, out var endpoint) ? endpoint : null;
            InternalErrorCode = TryGetString(serializationInfo, InternalErrorCodeKey);
        }

        /// <summary>
        /// Lets optional fields be read from payloads that do not contain them.
        /// </summary>
        private static string TryGetString(SerializationInfo info, string key)
        {
            // GetString can throw a SerializationException if the key is not found
            try
            {
                return info.GetString(key);
            }
            catch (SerializationException _)
            {
                return null;
            }
        }

        /// <summary>
        /// The raw HTTP request.
        ///
        /// The value will be an empty if no request was made yet, or <see langword="null"/> if the request is unknown.
        /// </summary>
        public string HttpRequest { get; } = string.Empty;

        /// <summary>
        /// The raw HTTP response.
        ///
        /// The value will be an empty if HTTP request did not receive a response, by <see langword="null"/> if the request is unknown.
        /// </summary>
        public string HttpResponse { get; }

        /// <summary>
        /// The identifier of the service that has thrown the exception.
        /// </summary>
        public string Service { get; } = string.Empty;

        /// <summary>
        /// The <see cref="Uri"/> of the HTTP request.
        ///
        /// The value will be an empty if no request was made yet, or <see langword="null"/> if the request is unknown.
        /// </summary>
        public Uri Endpoint { get; }

        /// <summary>
        /// A custom code that is unique to the X StorageHub stack.
        ///
        /// This code can be used to identify a problem that is deeper in the stack and can provide more granularity when troubleshooting.
        /// </summary>
        public string InternalErrorCode { get; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue(HttpRequestKey, HttpRequest);
            info.AddValue(HttpResponseKey, HttpResponse);
            info.AddValue(ServiceKey, Service);
            // Stored as text because Uri is written as a string; the empty string stands for a
            // null endpoint.
            info.AddValue(EndpointKey, Endpoint?.ToString() ?? "");
            info.AddValue(InternalErrorCodeKey, InternalErrorCode);

            base.GetObjectData(info, context);
        }

        internal static bool IsExpectedHttpException(Exception exception)
        {
            if (exception.Data != null)
            {
                // Non-string keys are ignored, and the prefix match ignores case.
                return exception.Data.Keys.OfType<string>().Any(key => key.StartsWith(HttpPrefix, StringComparison.OrdinalIgnoreCase));
            }

            return false;
        }
    }
}
