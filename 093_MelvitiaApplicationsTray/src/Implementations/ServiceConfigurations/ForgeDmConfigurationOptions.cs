/*
 * Fills the default-named ForgeDmThreeLeggedOptions with HTTP pipeline settings through the shared
 * CommonHttpPipelineConfiguration routine. ForgeDmConfigurationOptions captures the authenticator,
 * logger, host, path and exception-handler factory in a delegate. When the options system builds
 * the options instance, that delegate wraps it in ForgeDmThreeLeggedOptionsAdapter and calls the
 * common routine with this service's name and request-id prefix. The adapter lets the common
 * routine write to the client-specific options type through the shared pipeline interfaces.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Forge.Dm.Client;
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;
using Melvitia.Http;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma;
using Melvitia.RemoteFileSystem.Forma.Utilities;
using Microsoft.Extensions.Options;
using CommonHttpPipelineConfiguration = Melvitia.RemoteFileSystem.Forma.CommonHttpPipelineConfiguration;

namespace Melvitia.Applications.Tray.Implementations.ServiceConfigurations
{
    /// <summary>
    /// 
    /// Configures the HTTP pipeline of the data management client
    /// 
    /// </summary>
    internal class ForgeDmConfigurationOptions : ConfigureNamedOptions<ForgeDmThreeLeggedOptions>
    {
        /// <summary>
        /// Used both to create the exception handler and as the service name given to the common
        /// routine, so the two are keyed by the same string.
        /// </summary>
        private const string _serviceName = "ForgeDM";
        /// <summary>
        /// Passed to the common routine as the request-id prefix for this client.
        /// </summary>
        private const string _requestIdPrefix = "AccDocsConnector2.0_";

        public ForgeDmConfigurationOptions(IAuthenticator authenticator, ITrayConfigurationSettings settings, ILogger logger, IHttpRequestExceptionHandlerFactory exceptionHandlerFactory)
            : this(authenticator, logger, settings.ForgeDmApiHost, settings.ForgeDmApiPath, exceptionHandlerFactory)
        {
        }

        /// <summary>
        /// These checks run after the base constructor, but the base constructor only stores the
        /// delegate. ConfigureOptions does not run until the options are built, so a null argument
        /// still fails here before any configuration happens.
        /// </summary>
        public ForgeDmConfigurationOptions(IAuthenticator authenticator, ILogger logger, string host, string path, IHttpRequestExceptionHandlerFactory exceptionHandlerFactory)
            : base(Options.DefaultName, options => ConfigureOptions(authenticator, logger, host, path, exceptionHandlerFactory, options))
        {
            Check.IsNotNull(authenticator, nameof(authenticator));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(host, nameof(host));
            Check.IsNotNull(path, nameof(path));
            Check.IsNotNull(exceptionHandlerFactory, nameof(exceptionHandlerFactory));
        }

        private static void ConfigureOptions(IAuthenticator authenticator, ILogger logger, string host, string path, IHttpRequestExceptionHandlerFactory exceptionHandlerFactory, ForgeDmThreeLeggedOptions options)
        {
            var adapter = new ForgeDmThreeLeggedOptionsAdapter(options);
            // A new handler is created on every configuration pass, named after this service.
            HttpRequestExceptionHandler exceptionHandler = exceptionHandlerFactory.Create(_serviceName);
            CommonHttpPipelineConfiguration.ConfigureOptions(adapter, authenticator, logger, exceptionHandler, _serviceName, _requestIdPrefix, host, path);
        }
    }

    /// <summary>
    /// 
    /// Exposes <see cref="ForgeDmThreeLeggedOptions"/> as common HTTP pipeline options
    /// 
    /// </summary>
    internal sealed class ForgeDmThreeLeggedOptionsAdapter : IHttpPipelineThreeLeggedOptions, IHttpPipelineSharedOptions
    {
        /// <summary>
        /// The adapter holds no state of its own: every property below reads and writes straight
        /// through to this instance, so values set via the adapter are the ones the client later
        /// reads.
        /// </summary>
        private readonly ForgeDmThreeLeggedOptions _options;

        public ForgeDmThreeLeggedOptionsAdapter(ForgeDmThreeLeggedOptions options)
        {
            Check.IsNotNull(options, nameof(options));
            _options = options;
        }

        public Func<CancellationToken, Task<string>> DesktopTokenProvider
        {
            get => _options.DesktopTokenProvider;
            set => _options.DesktopTokenProvider = value;
        }

        public Action DesktopTokenInvalidate
        {
            get => _options.DesktopTokenInvalidate;
            set => _options.DesktopTokenInvalidate = value;
        }

        public RestClientOptions RestClientOptions
        {
            get => _options.RestClientOptions;
            set => _options.RestClientOptions = value;
        }

        public int Retries
        {
            get => _options.Retries;
            set => _options.Retries = value;
        }

        public bool RetryAfter
        {
            get => _options.RetryAfter;
            set => _options.RetryAfter = value;
        }

        public CircuitBreakerConfig CircuitBreaker
        {
            get => _options.CircuitBreaker;
            set => _options.CircuitBreaker = value;
        }
    }
}
