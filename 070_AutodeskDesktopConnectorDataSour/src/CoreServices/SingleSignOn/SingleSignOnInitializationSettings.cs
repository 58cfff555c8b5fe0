/*
 * Bundles the per-environment sign-on settings with the OAuth2 scope string passed to the identity
 * SDK. Only production settings are required: a null there throws ArgumentNullException at
 * construction.
 */
using System;

namespace Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn
{
    public class SingleSignOnInitializationSettings
    {
        public SingleSignOnEnvironmentSettings ProductionSettings { get; private set; }

        public SingleSignOnEnvironmentSettings StagingSettings { get; private set; }

        public SingleSignOnEnvironmentSettings DevelopmentSettings { get; private set; }

        public string OAuth2Scopes { get; private set; }

        public SingleSignOnInitializationSettings(
            SingleSignOnEnvironmentSettings productionSettings,
            SingleSignOnEnvironmentSettings stagingSettings,
            SingleSignOnEnvironmentSettings developmentSettings,
            string oAuth2Scopes)
        {
            this.ProductionSettings = productionSettings ?? throw new ArgumentNullException(nameof(productionSettings));
            // Staging may be null; IdSdkClient then skips the staging product registration.
            this.StagingSettings = stagingSettings;
            this.DevelopmentSettings = developmentSettings;
            this.OAuth2Scopes = oAuth2Scopes;
        }
    }
}
