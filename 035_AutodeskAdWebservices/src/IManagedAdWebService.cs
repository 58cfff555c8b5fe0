/*
 * Declares the operations a platform backend must supply for login state, OAuth tokens, request
 * signing, user details and proxy settings. ManagedAdWebService holds one implementation, chosen
 * by platform, and forwards most of its public calls to it. Because the contract extends
 * IDisposable, that holder can release the backend when it is disposed.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.AdWebservices
{
	interface IManagedAdWebService : IDisposable
	{
        void Initialize(int server, string oxygenConsumerKey, string oxygenConsumerSecret,
            string oauthConsumerKey, string oauthConsumerSecret, string oauth2Scopes);

        void Initialize(string oauth2Scopes);

        bool IsLoggedIn();

        /// <summary>
        /// The Windows backend implements the parameterless overload below by passing true for
        /// refreshToken to the same native call.
        /// </summary>
        string GetOAuth2AccessToken(bool refreshToken);

        string GetOAuth2AccessToken();

        bool RestoreLogin();

        bool RefreshOAuth2Token(bool waitToFinish);

        bool RefreshOAuth1Token(bool waitToFinish);

        string SignRequest(string url, Dictionary<string, string> queryParams);

        string SignUrlForBrowser(string url, bool isEncoded);

        bool LogOut();

        bool Uninitialize();

        bool IsLoginValid();

        bool IsOAuth2TokenAvailable();

        bool IsOAuth2TokenExpired();

        bool LogIn();

        bool IsLoginInProgress();

        string GetOAuth2TokenForLoggedInUser(bool refreshToken);

        ManagedUserInfo GetUserInfo();

        ManagedProxyCredentials GetProxyInfo(string host, int port);

        void SetProxyAuthenticationDialogText(string caption, string message);

        void SetConfiguration(int server, string oxygenConsumerKey, string oxygenConsumerSecret,
            string oauth2ConsumerKey, string oauth2ConsumerSecret);
    }
}
