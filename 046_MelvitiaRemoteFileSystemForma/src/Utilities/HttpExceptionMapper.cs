/*
 * Turns a failed HTTP response into a typed ExpectedHttpException. The caller passes a predicate
 * that says whether the response carries a given internal error code, and the first code in a
 * fixed priority list that it accepts picks a lock, file-name or attribute exception. If no listed
 * code matches, a 403 status is sorted by keywords in the error detail. Any other status becomes a
 * plain ExpectedHttpException that uses the caller's display formatter. The response info records
 * the matched code, or the caller's fallback code when none matched.
 */
using System;
using System.Linq;
using System.Net;
using Autodesk.HttpClient.Common.Exceptions;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.RemoteFileSystem.Common.Properties;

namespace Melvitia.RemoteFileSystem.Forma.Utilities
{
    public static class HttpExceptionMapper
    {
        /// <summary>
        /// Order is the priority: FirstOrDefault stops at the first code the predicate accepts, so
        /// a response carrying both a lock code and a name-validation code yields the lock
        /// exception.
        /// </summary>
        private static readonly string[] errorCodesInPriorityOrder =
        {
            "ERR_LOCK_ITEM_LOCKED",
            "RESERVATION_LINEAGE_RESERVED",
            "ERR_RESOURCE_LOCKED",
            "ERR_ISO_FILE_NAME_INVALID",
            "CDE_NAME_VALIDATE_FAIL",
            "ERR_REQUIRED_ATTRIBUTE_VALUE_INVALID",
            "ERR_ISO_RELATED_ATTRIBUTES_INVALID"
        };

        public static ExpectedHttpException MapToException(Func<string, bool> hasInternalErrorCode, HttpRequestInfo requestInfo, Exception innerException,
            HttpStatusCode statusCode, string responsePayload, string fallbackInternalErrorCode, IExpectedExceptionDisplayFormatter displayFormatter)
        {
            // Calls hasInternalErrorCode once per entry until one returns true, and gives null
            // when none does.
            string errorCode = errorCodesInPriorityOrder.FirstOrDefault(hasInternalErrorCode);
            // The fallback only feeds the recorded response info, because the branches below test
            // errorCode; a fallback equal to a listed code, such as ERR_RESOURCE_LOCKED, still
            // ends in the 403 or generic path.
            string effectiveErrorCode = errorCode ?? fallbackInternalErrorCode;
            HttpResponseInfo responseInfo = HttpResponseInfo.FromResponseError(statusCode, responsePayload, effectiveErrorCode);

            // All three lock-style codes map to the same exception type and message.
            if (string.Equals(errorCode, "ERR_LOCK_ITEM_LOCKED", StringComparison.OrdinalIgnoreCase)
                || string.Equals(errorCode, "RESERVATION_LINEAGE_RESERVED", StringComparison.OrdinalIgnoreCase)
                || string.Equals(errorCode, "ERR_RESOURCE_LOCKED", StringComparison.OrdinalIgnoreCase))
            {
                return new LockException(requestInfo, responseInfo, innerException, Resources.HttpResponseStatusMessage403_FileLocked);
            }

            if (string.Equals(errorCode, "ERR_ISO_FILE_NAME_INVALID", StringComparison.OrdinalIgnoreCase))
            {
                return new InvalidIsoFileNameException(requestInfo, responseInfo, innerException, Resources.HttpResponseStatusMessage403_InvalidIsoFileName);
            }

            // Gives the same exception and message as the ISO file-name code above.
            if (string.Equals(errorCode, "CDE_NAME_VALIDATE_FAIL", StringComparison.OrdinalIgnoreCase))
            {
                return new InvalidIsoFileNameException(requestInfo, responseInfo, innerException, Resources.HttpResponseStatusMessage403_InvalidIsoFileName);
            }

            if (string.Equals(errorCode, "ERR_REQUIRED_ATTRIBUTE_VALUE_INVALID", StringComparison.OrdinalIgnoreCase))
            {
                return new InvalidIsoFileAttributeException(requestInfo, responseInfo, innerException, Resources.HttpResponseStatusMessage403_ISORequiredAttributesInvalid);
            }

            // Same exception type as the required-attribute case but with a separate message.
            if (string.Equals(errorCode, "ERR_ISO_RELATED_ATTRIBUTES_INVALID", StringComparison.OrdinalIgnoreCase))
            {
                return new InvalidIsoFileAttributeException(requestInfo, responseInfo, innerException, Resources.HttpResponseStatusMessage403_ISORelatedAttributesInvalid);
            }

            // Reached only when no listed code matched, so a 403 carrying a listed code never gets
            // here.
            if (statusCode == HttpStatusCode.Forbidden)
            {
                return MapForbiddenException(requestInfo, responseInfo, innerException);
            }

            // Only this path uses displayFormatter; the typed exceptions above take a fixed
            // resource message instead.
            return new ExpectedHttpException(requestInfo, responseInfo, innerException, displayFormatter);
        }

        private static ExpectedHttpException MapForbiddenException(HttpRequestInfo requestInfo, HttpResponseInfo responseInfo, Exception innerException)
        {
            // Prefers the response detail when the inner exception carries one, otherwise uses its
            // message text.
            string detail = innerException is AutodeskHttpResponseException ahrex ? ahrex.Detail : innerException.Message;

            // "extension" is tested first, so a detail such as "access denied for this file
            // extension" yields FileExtensionException even though it also contains "access".
            if (detail.IndexOf("extension", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return new FileExtensionException(requestInfo, responseInfo, innerException, Resources.HttpResponseStatusMessage403_ExtensionRejected);
            }

            if (detail.IndexOf("permission", StringComparison.OrdinalIgnoreCase) >= 0 || detail.IndexOf("access", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return new PermissionException(requestInfo, responseInfo, innerException, Resources.HttpResponseStatusMessage403);
            }

            // With no keyword match, every remaining 403 still becomes a PermissionException, only
            // with the fallback message.
            return new PermissionException(requestInfo, responseInfo, innerException, Resources.HttpResponseStatusMessage403_Fallback);
        }
    }
}
