/*
 * Produces IOssServiceApi instances for the OAuth2 client-factory base. The base supplies
 * RestClientOptions and a pipeline builder, and CreateBare turns them into a fluent REST client
 * wrapped in OssServiceApi. The fluent client factory comes in through the constructor and is the
 * only state kept.
 */
using System;
using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Fluent;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using Autodesk.Http.Pipeline;


namespace Autodesk.FileTransfer.Client.OssService
{
    /// <summary>
    /// OssServiceApiFactory
    /// </summary>
    /// <seealso cref="Autodesk.Http.DevPortal.OAuth2ClientFactoryBase{IOssServiceApi}" />
    /// <seealso cref="Autodesk.FileTransfer.Client.OssService.IOssSerivceApiClientFactory" />
    internal class OssServiceApiFactory : OAuth2ClientFactoryBase<IOssServiceApi>, IOssSerivceApiClientFactory
    {
        #region vars

        /// <summary>
        /// Builds the fluent REST client that each CreateBare call wraps.
        /// </summary>
        private readonly IFluentRestClientFactory _fluentRestClientFactory;
        #endregion
        #region constructor

        public OssServiceApiFactory(
            IServiceProvider serviceProvider,
            ILoggerFactory loggerFactory,
            IFluentRestClientFactory fluentRestClientFactory)
            : base(serviceProvider, false)
        {
            _fluentRestClientFactory = fluentRestClientFactory;
        }
        #endregion

        #region methods

        /// <summary>
        /// Creates the specified options.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <param name="builder">The pipeline builder.</param>
        [UsedImplicitly]
        public override IOssServiceApi CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder)
        {
            // Each call creates a new fluent client and a new OssServiceApi; nothing is cached
            // here, so any reuse is up to whoever calls CreateBare.
            return new OssServiceApi(_fluentRestClientFactory.Create(builder, options));
        }
        #endregion
    }
}
