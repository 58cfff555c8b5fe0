using Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn;
using Melvitia.Common.Utilities.ExtensionMethods;

namespace Melvitia.Connector.ADrive.SingleSignOn
{
    // tag::GetInitializationSettings[]
    internal static class SingleSignOn
    {
        // Staging {U}AT keys used for exchanging A360 access token for {U}AT
        private const string STAGING_OXYGEN_KEY = "<STAGING_OXYGEN_KEY>";
        private const string STAGING_OXYGEN_SECRET = "<STAGING_OXYGEN_SECRET>";

        // Staging {U}AT keys used for requesting new access+refresh tokens
        private const string STAGING_OAUTH2_KEY = "<STAGING_OAUTH2_KEY>";
        private const string STAGING_OAUTH2_SECRET = "<STAGING_OAUTH2_SECRET>";

        /// <summary>
        /// Space-separated scopes requested for the tokens, giving read and write access to data.
        /// </summary>
        private const string OAUTH2_SCOPES = "data:read data:write";

        // Production {U}AT keys used for exchanging A360 access token for {U}AT
        private const string PRODUCTION_OXYGEN_KEY = "<PRODUCTION_OXYGEN_KEY>";
        private const string PRODUCTION_OXYGEN_SECRET = "<PRODUCTION_OXYGEN_SECRET>";

        // Production {U}AT keys used for requesting new access+refresh tokens
        private const string PRODUCTION_OAUTH2_KEY = "<PRODUCTION_OAUTH2_KEY>";
        private const string PRODUCTION_OAUTH2_SECRET = "<PRODUCTION_OAUTH2_SECRET>";

        private const string STAGING_CLIENT_ID  = "<STAGING_CLIENT_ID>";
        private const string PRODUCTION_CLIENT_ID = "<PRODUCTION_CLIENT_ID>";

        /// <summary>
        /// Builds sign-in settings for both environments; which one is used is decided by the
        /// caller.
        /// </summary>
        internal static SingleSignOnInitializationSettings GetInitializationSettings()
        {
            // Argument order must match the constructor: exchange key and secret, then OAuth2 key
            // and secret, then client id.
            var staging4eTokenServiceApp    = new SingleSignOnEnvironmentSettings(STAGING_OXYGEN_KEY, STAGING_OXYGEN_SECRET, STAGING_OAUTH2_KEY, STAGING_OAUTH2_SECRET, STAGING_CLIENT_ID);
            var prod4eTokenServiceApp       = new SingleSignOnEnvironmentSettings(PRODUCTION_OXYGEN_KEY, PRODUCTION_OXYGEN_SECRET, PRODUCTION_OAUTH2_KEY, PRODUCTION_OAUTH2_SECRET, PRODUCTION_CLIENT_ID);
            var singleSignOnInitializationSettings = new SingleSignOnInitializationSettings(productionSettings: prod4eTokenServiceApp, stagingSettings: staging4eTokenServiceApp, developmentSettings: null, oAuth2Scopes: OAUTH2_SCOPES);
            return singleSignOnInitializationSettings;
        }
    }
    // end::GetInitializationSettings[]
}
