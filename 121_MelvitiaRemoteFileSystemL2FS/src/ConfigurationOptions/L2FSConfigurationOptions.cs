/*
 * Fills in the three-legged L2FS client configuration when the options system builds it. It sets
 * the base path from the external configuration and attaches the desktop authenticator. It also
 * installs an exception wrapper that tags HTTP failures with "L2FS", defaults an unknown region to
 * US, and turns off admin account mode. The injected formatter is captured by the wrapper lambda,
 * so it is used later, each time a request fails, rather than during Configure.
 */
namespace Melvitia.RemoteFileSystem.L2FS.ConfigurationOptions
{
    using Autodesk.HttpClient;
    using Autodesk.HttpClient.Common;
    using Autodesk.HttpClient.L2FS;
    using Autodesk.HttpClient.Common.ServiceConfiguration;
    using Melvitia.Common.Utilities.Exceptions;
    using Microsoft.Extensions.Options;
    using System;

    /// <summary>
    /// L2FS Configuration Options.
    /// </summary>
    internal class L2FSConfigurationOptions : IConfigureOptions<L2FSThreeLeggedServiceConfiguration>
    {
        private readonly IL2FSExternalConfiguration externalConfiguration;
        private readonly IDesktopAuthenticator desktopAuthenticator;
        /// <summary>
        /// Read only inside the ExceptionWrapper lambda, so it must stay alive for as long as the
        /// client sends requests.
        /// </summary>
        private readonly IExpectedExceptionDisplayFormatter exceptionDisplayFormatter;

        public L2FSConfigurationOptions(IL2FSExternalConfiguration externalConfiguration, IDesktopAuthenticator desktopAuthenticator, IExpectedExceptionDisplayFormatter exceptionDisplayFormatter)
        {
            this.externalConfiguration = externalConfiguration;
            this.desktopAuthenticator = desktopAuthenticator;
            this.exceptionDisplayFormatter = exceptionDisplayFormatter;
        }

        public void Configure(L2FSThreeLeggedServiceConfiguration configuration)
        {
            if (configuration is null)
                throw new ArgumentNullException(nameof(configuration));

            configuration.BasePath = this.externalConfiguration.L2FSBasePath;
            configuration.DesktopAuthenticator = this.desktopAuthenticator;
            // Every HTTP failure on this client becomes an expected exception, which the sync loop and jobs handle.
            configuration.ExceptionWrapper = (request, ex) => ExpectedExceptionWrapper.WrapHttpResponseExceptions("L2FS", request, ex, this.exceptionDisplayFormatter);

            // Unknown becomes US, while a region chosen earlier stays unchanged.
            configuration.ServerRegion = configuration.ServerRegion == ServerRegion.Unknown ? ServerRegion.US : configuration.ServerRegion;

            // set this parameter to false for S2S authentication (most plugins are S3L)
            configuration.AdminAccount = false;
        }
    }
}
