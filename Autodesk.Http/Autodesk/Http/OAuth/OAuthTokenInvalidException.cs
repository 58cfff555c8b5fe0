using System.Net.Http;

namespace Autodesk.Http.OAuth
{
    /// <summary>
    /// A call the service refused because the access token sent with it was invalid, empty or expired.
    /// </summary>
    public class OAuthTokenInvalidException : HttpResponseException
    {
        public OAuthTokenInvalidException(HttpResponseMessage response, string errorSummary)
            : base(response, $"The access token was refused: {errorSummary}")
        {
            ErrorSummary = errorSummary;
        }

        /// <summary>The service's short text of the error.</summary>
        public string ErrorSummary { get; }
    }
}
