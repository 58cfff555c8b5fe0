/*
 * Drives the static identity SDK: the constructor initialises it and registers product
 * configuration, and later calls sign browser URLs, fetch tokens, read user info and log out. Most
 * SDK results go through ThrowIfNotSuccess. The exceptions are token-expiry and login checks,
 * which return the SDK's booleans directly, and LogOut, which turns a failing result into false
 * instead of throwing.
 */
using System;
using Autodesk.IDSDK;

namespace Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn
{
    /// <summary>
    /// Wraps the static identity SDK client. The constructor initialises the SDK and registers
    /// product configuration for production and, when staging settings are given, staging.
    /// </summary>
    internal class IdSdkClient : IIdSdkClient
    {
        private const string _productLineCode = "";

        /// <summary>
        /// The release and build identifiers are sent with every product configuration
        /// registration, for both production and staging.
        /// </summary>
        private const string _releaseId = "2023";

        private const string _buildId = "0.0.0.1";

        /// <summary>
        /// Any failing SDK result throws, so a half-configured client is never returned.
        /// StagingSettings may be null, as SingleSignOnInitializationSettings allows; staging
        /// configuration is then skipped.
        /// </summary>
        public IdSdkClient(SingleSignOnInitializationSettings initializationSettings)
        {
            Client.ThrowIfNotSuccess(Client.Init());

            Client.ThrowIfNotSuccess(Client.SetProductConfig(
                initializationSettings.ProductionSettings.ClientId,
                initializationSettings.OAuth2Scopes,
                _productLineCode,
                _releaseId,
                _buildId,
                idsdk_server.idsdk_server_production));

            if (initializationSettings.StagingSettings != null)
            {
                Client.ThrowIfNotSuccess(Client.SetProductConfig(
                    initializationSettings.StagingSettings.ClientId,
                    initializationSettings.OAuth2Scopes,
                    _productLineCode,
                    _releaseId,
                    _buildId,
                    idsdk_server.idsdk_server_staging));
            }
        }

        public Uri SignUrlForBrowser(Uri url)
        {
            string signedUrl;

            // The SDK writes the signed URL to the out parameter. A failing result throws before
            // the Uri is built, so an unset URL is never parsed.
            var result = Client.GetSessionUri(url.ToString(), urlOnly: false, sessionTokenUri: out signedUrl);
            Client.ThrowIfNotSuccess(result);

            return new Uri(signedUrl);
        }

        public string GetOAuth2Token(bool forceRefresh)
        {
            string token;
            var response = Client.GetToken(token: out token);

            Client.ThrowIfNotSuccess(response);
            
            return token;
        }

        public bool IsOAuth2TokenExpired()
        {
            // Expiry and availability are read straight from the SDK without going through
            // ThrowIfNotSuccess, so these checks do not throw on SDK errors.
            return Client.IsTokenExpired();
        }

        public bool IsOAuth2TokenAvailable()
        {
            return Client.IsLoggedIn();
        }

        public void RefreshOAuth2Token(bool synchronous)
        {
        }

        public bool IsLoginValid()
        {
            return Client.IsLoginValid();
        }

        public UserInfo GetUserInfo()
        {
            // Returns null rather than throwing when there is no valid login, so the SDK user-info
            // call only runs for a valid login, and a failure in that call does throw.
            if (!IsLoginValid())
            {
                return null;
            }

            bool loginValid;
            string screenName,
                   emailAddress,
                   firstName,
                   lastName,
                   uniqueUserId,
                   profilePictureUrl;
            uint errorCode;

            // The login flag, screen name, picture URL and error code are read but not carried
            // into the returned UserInfo.
            Client.ThrowIfNotSuccess(Client.GetUserInfo(out loginValid, out uniqueUserId, out firstName, out lastName, out emailAddress, out screenName, out profilePictureUrl, out errorCode));

            return new UserInfo(firstName: firstName, lastName: lastName, email: emailAddress, id: uniqueUserId);
        }

        public bool LogOut()
        {
            // Short-circuits: with no valid login, Logout is not called and the result is false.
            // Otherwise the result is whether the SDK logout succeeded, with no exception either
            // way.
            return IsLoginValid() && Client.IsSuccess(Client.Logout(idsdk_logout_flags.idsdk_logout_flag_sso_cache));
        }
    }
}
