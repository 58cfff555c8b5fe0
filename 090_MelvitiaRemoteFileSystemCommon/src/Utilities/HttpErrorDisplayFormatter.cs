/*
 * Builds a localized message for an HTTP error by looking up a resource key, made of a prefix and
 * a code, in the culture that the provider supplies. A non-empty internal error code is tried
 * first, with an empty default. If that gives no text, the plain error code is looked up, falling
 * back to the general message resource.
 */
using System;
using System.Globalization;
using System.Resources;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.RemoteFileSystem.Common.Properties;

namespace Melvitia.RemoteFileSystem.Common.Utilities
{
    /// <summary>
    /// RFS based formatter for HttpErrors exceptions.
    /// </summary>
    public class HttpErrorDisplayFormatter : IExpectedExceptionDisplayFormatter
    {
        private readonly ICultureInfoProvider _cultureInfoProvider;

        public HttpErrorDisplayFormatter(ICultureInfoProvider cultureInfoProvider)
        {
            Check.IsNotNull(cultureInfoProvider, nameof(cultureInfoProvider));

            _cultureInfoProvider = cultureInfoProvider;
        }

        /// <inheritdoc cref="IExpectedExceptionDisplayFormatter.GetMessage"/>
        public string GetMessage(HttpErrorType errorType, string errorCode, string internalErrorCode, Exception innerException)
        {
            // ErrorResponse maps to the "HttpResponseStatus" prefix and every other error type to
            // "HttpRequestStatus"; "Message" is appended to form the key prefix.
            var prefix = errorType == HttpErrorType.ErrorResponse ? "HttpResponseStatus" : "HttpRequestStatus";
            if (!string.IsNullOrEmpty(internalErrorCode))
            {
                // With an empty default, an internal code that has no resource yields an empty
                // string, and control falls through to the lookup by error code.
                var message = GetExceptionMessage(prefix + "Message", internalErrorCode, string.Empty, innerException);
                if (!string.IsNullOrEmpty(message))
                    return message;
            }

            return GetExceptionMessage(prefix + "Message", errorCode, Resources.HttpResponseStatusMessageGeneral, innerException);
        }

        private string GetExceptionMessage(string prefix, string code, string generalMessage, Exception exception)
        {
            return GetLocalizedExceptionMessage(prefix, code, generalMessage, exception);
        }

        private string GetLocalizedExceptionMessage(string prefix, string code, string generalMessage, Exception exception)
        {
            var message = generalMessage;
            try
            {
                var resourceManager = new ResourceManager(typeof(Resources));
                // A null code leaves the key as the bare prefix.
                var localizedMessage = resourceManager.GetString(prefix + (code ?? string.Empty), GetCultureInfo());
                // A null result means the key does not exist, so the default is kept. An empty
                // resource value is replaced by the exception's message when that message is
                // non-empty, and otherwise by the default.
                if (localizedMessage != null)
                {
                    if (string.IsNullOrEmpty(localizedMessage) && exception != null)
                    {
                        if (!string.IsNullOrEmpty(exception.Message))
                            message = exception.Message;
                    }
                    else
                    {
                        message = localizedMessage;
                    }
                }
            }
            catch (MissingManifestResourceException)
            {
                // do nothing is same as returning -> return default message
            }

            return message;
        }

        private CultureInfo GetCultureInfo()
        {
            return _cultureInfoProvider.GetCultureInfo();
        }
    }
}
