/*
 * Fills the default-named StorageThreeLeggedOptions with HTTP pipeline settings through the shared
 * CommonHttpPipelineConfiguration routine. The options are wrapped in
 * StorageThreeLeggedOptionsAdapter so the routine can set them via the common pipeline interfaces.
 * Unlike the data management configuration, it takes no exception-handler factory and passes null
 * where the handler goes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Storage.Client;
using Melvitia.Http;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.RemoteFileSystem.Forma;
using Microsoft.Extensions.Options;
using CommonHttpPipelineConfiguration = Melvitia.RemoteFileSystem.Forma.CommonHttpPipelineConfiguration;

namespace Melvitia.Applications.Tray.Implementations.ServiceConfigurations
{
    /// <summary>
    /// 
    /// Configures the HTTP pipeline of the storage client
    /// 
    /// </summary>
    internal class StorageConfigurationOptions : ConfigureNamedOptions<StorageThreeLeggedOptions>
    {
        private const string _serviceName = "StorageService";
        private const string _requestIdPrefix = "Storage_";

        /// <summary>
        /// The settings object supplies only the host and path. Note that this constructor takes
        /// the logger before the settings, unlike the data management configuration, which takes
        /// the settings first.
        /// </summary>
        public StorageConfigurationOptions(IAuthenticator authenticator, ILogger logger, ITrayConfigurationSettings settings)
            : this(authenticator, logger, settings.StorageApiHost, settings.StorageApiPath)
        {
        }

        /// <summary>
        /// Validation follows the base call but still comes before any configuration, because the
        /// captured delegate runs only when the options system builds the options.
        /// </summary>
        public StorageConfigurationOptions(IAuthenticator authenticator, ILogger logger, string host, string path)
            : base(Options.DefaultName, options => ConfigureOptions(authenticator, logger, host, path, options))
        {
            Check.IsNotNull(authenticator, nameof(authenticator));
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(host, nameof(host));
            Check.IsNotNull(path, nameof(path));
        }

        private static void ConfigureOptions(IAuthenticator authenticator, ILogger logger, string host, string path, StorageThreeLeggedOptions options)
        {
            // The adapter is created for this configuration pass and dropped afterwards. It only
            // forwards to the options, so nothing set through it is lost.
            CommonHttpPipelineConfiguration.ConfigureOptions(new StorageThreeLeggedOptionsAdapter(options), authenticator, logger, null, _serviceName, _requestIdPrefix, host, path);
        }
    }

    /// <summary>
    /// 
    /// Exposes <see cref="StorageThreeLeggedOptions"/> as common HTTP pipeline options
    /// 
    /// </summary>
    internal sealed class StorageThreeLeggedOptionsAdapter : IHttpPipelineThreeLeggedOptions, IHttpPipelineSharedOptions
    {
        /// <summary>
        /// Every property forwards its get and set to this instance, so the adapter keeps no copy
        /// of any value.
        /// </summary>
        private readonly StorageThreeLeggedOptions _options;

        public StorageThreeLeggedOptionsAdapter(StorageThreeLeggedOptions options)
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
