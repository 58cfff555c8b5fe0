using System;
using Autodesk.HttpClient.Common.ServiceConfiguration;
using Autodesk.Common.Exceptions;
using Melvitia.RemoteFileSystem.Contracts;


namespace Melvitia.RemoteFileSystem.AccDocs
{
    /// <summary>
    /// Helper class to provide access tokens for making requests to HttpClient from windows apps.
    /// </summary>
    internal sealed class AutodeskDesktopAuthenticator : IDesktopAuthenticator
    {
        /// <summary>
        /// Every token call is passed straight to this instance; it is set only by the constructor
        /// and is not checked for null there.
        /// </summary>
        private IAuthenticator authenticator;

        public AutodeskDesktopAuthenticator(IAuthenticator authenticator)
        {
            this.authenticator = authenticator;
        }

        /// <summary>
        /// Gets tokens for ApS requests. It will try to get a token from the cache and if it's close to expiring will
        /// try to get a new token. If one cannot be retrieved, then the cached one will be returned. This allows ft-services to continue
        /// working for those users with long running file transfers 
        /// </summary>
        public string GetAuthToken()
        {
            return authenticator.GetOAuth2AccessToken();
        }

        /// <summary>
        /// Forces a call to autodesk alm server to get a new token if inside the threshold.
        /// </summary>
        public void InvalidateToken()
        {
            authenticator.RefreshOAuth2Token(forceRefresh: true);
        }

        /// <summary>
        /// Forces a refresh before reading the token, so callers that only hold a service provider
        /// get a freshly requested token rather than the cached one.
        /// </summary>
        public static string RefreshToken(IServiceProvider sp)
        {
            var auth = sp.GetService(typeof(IAuthenticator)) as IAuthenticator;
            // The service provider may not have an IAuthenticator registered; this turns that into
            // an exception naming this method instead of a null dereference on the next line.
            auth = auth.GetNonNullOrThrow("authenticator", nameof(RefreshToken));
            auth.RefreshOAuth2Token(forceRefresh: true);
            return auth.GetOAuth2AccessToken();
        }
    }
}
