namespace Melvitia.Derivative
{
    using Autodesk.Derivatives.Client;
    using Autodesk.Extensions;
    using Autodesk.Http;
    using Melvitia.Http;

    /// <summary>
    /// Prefers the message from the generated derivatives exception and falls back to the default
    /// summary otherwise.
    /// </summary>
    public sealed class DerivativeExceptionParser : DefaultResponseExceptionParser
    {
        /// <summary>
        /// Used by Windows EXTs to parse internal message
        /// </summary>
        public static string? TryGetDerivativeInternalErrorMessage(HttpResponseException httpResponseException)
        {
            // Throws on a null argument, before the type test.
            httpResponseException.IsNotNull(nameof(httpResponseException));
 
            // Derivative feels free to throw a general HttpResponseException without our generated
            // exception subclass so we need to check for that and return an error message
            var exception = httpResponseException as DerivativesClientException;
            // Null for any exception that is not a DerivativesException, which lets callers fall
            // back.
            return exception?.Message;
        }
        /// <summary>
        /// Never returns null, because the base summary covers the plain HttpResponseException
        /// case.
        /// </summary>
        public override string GetErrorSummary(HttpResponseException httpResponseException)
        {
            httpResponseException.IsNotNull(nameof(httpResponseException));
           
            // Derivative feels free to throw a general HttpResponseException without our generated
            // exception subclass so we need to check for that and return an error message
            string? re = TryGetDerivativeInternalErrorMessage(httpResponseException);
            // An empty message from DerivativesException is kept rather than replaced by the base
            // summary.
            return re ?? base.GetErrorSummary(httpResponseException);
        }
    }
}
