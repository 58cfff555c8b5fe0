/*
 * Turns exceptions raised by Forma HTTP calls into the application's exception types. Autodesk
 * HTTP response exceptions go through a dedicated converter, and anything else goes to the shared
 * wrapper under the "ACCDocs" label.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using Autodesk.HttpClient.Common;
using Autodesk.HttpClient.Common.Exceptions;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.RemoteFileSystem.Forma.Utilities;

namespace Melvitia.RemoteFileSystem.Forma
{
    /// <summary>
    /// Contains function that wraps exceptions for Forma DM API calls.
    /// </summary>
    internal static class FormaExceptionWrapper
    {
        /// <summary>
        /// The attribute tells the compiler that the result is non-null whenever ex is non-null.
        /// </summary>
        [return: NotNullIfNotNull("ex")]
        public static Exception? WrapHttpResponseExceptions(HttpRequestMessage requestMessage, Exception? ex, IExpectedExceptionDisplayFormatter displayFormatter)
        {
            if (ex is AutodeskHttpResponseException httpResponseException)
            {
                return AutodeskHttpExceptionConverter.ConvertToExpectedException(httpResponseException);
            }

            // A null ex also reaches this call.
            return HttpClientExceptionWrapper.WrapCommonExceptions("ACCDocs", requestMessage, ex, displayFormatter);
        }
    }
}
