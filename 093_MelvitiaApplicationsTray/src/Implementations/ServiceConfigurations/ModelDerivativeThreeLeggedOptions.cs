/*
 * Registers a configuration step for the three-legged model derivative client options, once for
 * each of three regions. Each public method picks a region options type and the matching path
 * getter from the tray settings. The shared generic helper then builds REST client options from
 * the derivative host and that path. It also ties token fetching and token invalidation to the
 * authenticator of the signed-in user. Every HTTP pipeline built from these options gets the
 * exception handler first, followed by the common pipeline setup with a request-id handler.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Forge.Model.Derivative.Client;
using Autodesk.Http;
using Autodesk.Http.Pipeline;
using Melvitia.Http;
using Melvitia.RemoteFileSystem.Contracts;
using ForgeConstants = Melvitia.RemoteFileSystem.Forma.ForgeConstants;
using Melvitia.RemoteFileSystem.Forma.Utilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Melvitia.Applications.Tray.Implementations.ServiceConfigurations
{
    /// <summary>
    /// Registers the three-legged model derivative options for each region.
    /// The access token is taken from the signed-in user and refreshed when the service invalidates it.
    /// </summary>
    internal static class ModelDerivativeThreeLeggedOptions
    {
        /// <summary>
        /// Passed as the service name both to the exception handler factory and to the request-id
        /// handler.
        /// </summary>
        private const string _serviceName = "ModelDerivative";

        private const string _requestIdPrefix = "AccDocsConnector2.0_";

        private const string _serviceSchemeHTTPS = "https";

        private const string _pipelineName = "ModelDerivative";

        private const string _userAgentInfoApp = "Autodesk.DataSourceType.BIMDocs";

        // DO NOT MODIFY THESE, ARBITRARY VALUE BASED ON Model Derivative SERVICE DEVELOPER FEEDBACK
        private const int _connectionLimit = 50;
        /// <summary>
        /// A count of seconds, turned into the client timeout by TimeSpan.FromSeconds, so each
        /// request is given 30 seconds.
        /// </summary>
        private const int _timeoutTimeSpan = 30;

        /// <summary>
        /// Adds ModelDerivativeThreeLeggedOptionsUs to serviceCollection.
        /// </summary>
        /// <param name="serviceCollection">The services collection to register the model derivative options for US.</param>
        public static void AddModelDerivativeThreeLeggedOptionsUs(this ServiceCollection serviceCollection)
        {
            AddModelDerivativeThreeLeggedOptionsForRegion<ModelDerivativeThreeLeggedOptionsUS>(
                serviceCollection, ts => ts.ModelDerivativePathUS);
        }

        /// <summary>
        /// Adds ModelDerivativeThreeLeggedOptionsEMEA to serviceCollection.
        /// </summary>
        /// <param name="serviceCollection">The services collection to register the model derivative options for EMEA.</param>
        public static void AddModelDerivativeThreeLeggedOptionsEmea(this ServiceCollection serviceCollection)
        {
            AddModelDerivativeThreeLeggedOptionsForRegion<ModelDerivativeThreeLeggedOptionsEMEA>(
                serviceCollection, ts => ts.ModelDerivativePathEmea);
        }

        /// <summary>
        /// Adds ModelDerivativeThreeLeggedOptionsApac to serviceCollection.
        /// </summary>
        /// <param name="serviceCollection">The services collection to register the model derivative options for APAC.</param>
        public static void AddModelDerivativeThreeLeggedOptionsAus(this ServiceCollection serviceCollection)
        {
            AddModelDerivativeThreeLeggedOptionsForRegion<ModelDerivativeThreeLeggedOptionsApac>(
                serviceCollection, ts => ts.ModelDerivativePathAus);
        }

        /// <summary>
        /// T is the options subclass for a region. Because each region uses a different T, the
        /// three registrations live side by side as separate IConfigureOptions&lt;T&gt; services
        /// and do not replace one another. The path getter is applied when the options are
        /// configured, not when they are registered.
        /// </summary>
        private static void AddModelDerivativeThreeLeggedOptionsForRegion<T>(
            this ServiceCollection serviceCollection,
            Func<ITrayConfigurationSettings, string> getTraySettingsRegionPath)
            where T : Autodesk.Forge.Model.Derivative.Client.ModelDerivativeThreeLeggedOptions
        {
            // The factory runs when the container first builds this singleton. At that point the
            // authenticator, tray settings, handler factory and logger must already be registered,
            // or GetRequiredService throws.
            serviceCollection.AddSingleton<IConfigureOptions<T>>(
                serviceProvider =>
                {
                    IAuthenticator sso = serviceProvider.GetRequiredService<IAuthenticator>();
                    var traySettings = serviceProvider.GetRequiredService<ITrayConfigurationSettings>();
                    var exceptionHandlerFactory = serviceProvider.GetRequiredService<IHttpRequestExceptionHandlerFactory>();
                    var logger = serviceProvider.GetRequiredService<ILogger>();

                    // Using the default name makes this step apply to the unnamed T options, which
                    // is the instance IOptions<T>.Value returns.
                    return new ConfigureNamedOptions<T>(Microsoft.Extensions.Options.Options.DefaultName, options =>
                    {
                        options.RestClientOptions = CreateRestClientOptions(
                            traySettings.DerivativeHost,
                            getTraySettingsRegionPath(traySettings),
                            exceptionHandlerFactory,
                            logger);

                        // The token argument is ignored: each call asks the authenticator for its
                        // current access token.
                        options.DesktopTokenProvider = token => GetOAuth2AccessTokenAsync(sso);

                        options.DesktopTokenInvalidate = () => InvalidateToken(sso);
                    });
                });
        }

        /// <summary>
        /// Both handlers are created once per call and captured by the pipeline modifier. Every
        /// pipeline built from the returned options therefore shares these same two handler
        /// instances. The base address joins the https scheme, the derivative host and the region
        /// path, and the user agent carries the version of the assembly running this code.
        /// </summary>
        private static RestClientOptions CreateRestClientOptions(
            string host, string path,
            IHttpRequestExceptionHandlerFactory exceptionHandlerFactory,
            ILogger logger)
        {
            var exceptionHandler = CreateExceptionHandler(exceptionHandlerFactory);
            var requestIdHandler = CreateRequestIdHandler(logger);

            return new RestClientOptions
            {
                Host = new UriFragment
                {
                    Scheme = _serviceSchemeHTTPS,
                    Host = host,
                    Path = path
                },
                Name = _pipelineName,
                UserAgent = new UserAgentInfo
                {
                    App = _userAgentInfoApp,
                    Version = Assembly.GetExecutingAssembly().GetName().Version.ToString()
                },
                ConnectionLimit = _connectionLimit,
                Timeout = TimeSpan.FromSeconds(_timeoutTimeSpan),
                PipelineModifiers =
                {
                    (pipeline, sp) =>
                    {
                        // Added before the common configuration runs, at the front of the
                        // pipeline, so the exception handler sits ahead of the handlers that are
                        // added next.
                        pipeline.AddHandlerFirst(exceptionHandler);
                        CommonHttpPipelineConfiguration.ConfigurePipeline(pipeline, requestIdHandler);
                    }
                }
            };
        }

        private static HttpRequestExceptionHandler CreateExceptionHandler(
            IHttpRequestExceptionHandlerFactory exceptionHandlerFactory)
        {
            return exceptionHandlerFactory.Create(_serviceName);
        }

        private static CommonHttpPipelineHandler CreateRequestIdHandler(ILogger logger)
        {
            // Built with the service name and the request-id prefix defined above, null for one
            // argument, and the request-id and user-id header names from ForgeConstants.
            return new CommonHttpPipelineHandler(
                _serviceName, _requestIdPrefix, logger, null, ForgeConstants.RequestIdHeader, ForgeConstants.UserIdHeader);
        }

        /// <summary>
        /// Wraps the synchronous token call in a completed task, so the token is fetched on the
        /// caller's thread before the task is returned.
        /// </summary>
        private static Task<string> GetOAuth2AccessTokenAsync(IAuthenticator sso)
        {
            return Task.FromResult(sso.GetOAuth2AccessToken());
        }

        /// <summary>
        /// Asks the authenticator for a refresh with its wait flag set to true; the boolean result
        /// of the refresh is discarded.
        /// </summary>
        private static void InvalidateToken(IAuthenticator sso)
        {
            sso.RefreshOAuth2Token(true);
        }
    }
}
