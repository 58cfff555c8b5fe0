/*
 * Fills in the three-legged Common Workspace client configuration whenever the options system
 * builds it. The base path comes from the external configuration, the injected desktop
 * authenticator is attached, and a region left unset falls back to US. Dependency injection
 * supplies both collaborators through the constructor, and Configure only reads them.
 */
namespace Melvitia.RemoteFileSystem.L2FS.ConfigurationOptions
{
    using Autodesk.HttpClient.CommonWorkspace;
    using Autodesk.HttpClient.Common;
    using Autodesk.HttpClient.Common.ServiceConfiguration;
    using Microsoft.Extensions.Options;
    using System;

    /// <summary>
    /// Common Workspace Configuration Options.
    /// </summary>
    internal class CommonWorkspaceConfigurationOptions : IConfigureOptions<CommonWorkspaceThreeLeggedServiceConfiguration>
    {
        private readonly ICommonWorkspaceExternalConfiguration externalConfiguration;
        private readonly IDesktopAuthenticator desktopAuthenticator;

        public CommonWorkspaceConfigurationOptions(ICommonWorkspaceExternalConfiguration externalConfiguration, IDesktopAuthenticator desktopAuthenticator)
        {
            this.externalConfiguration = externalConfiguration;
            this.desktopAuthenticator = desktopAuthenticator;
        }

        public void Configure(CommonWorkspaceThreeLeggedServiceConfiguration configuration)
        {
            if (configuration is null)
                throw new ArgumentNullException(nameof(configuration));

            configuration.BasePath = this.externalConfiguration.CommonWorkspaceBasePath;
            configuration.DesktopAuthenticator = this.desktopAuthenticator;

            // An Unknown region is replaced with US, and any region already set is kept as it is.
            configuration.ServerRegion = configuration.ServerRegion == ServerRegion.Unknown ? ServerRegion.US : configuration.ServerRegion;
        }
    }
}
