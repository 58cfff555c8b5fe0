namespace Autodesk.Forge.Model.Derivative.Client
{
    using System;
    using Extensions;
    using Http;
    using Http.DevPortal;
    using Http.Fluent;
    using Http.Pipeline;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Model Derivative factory for US endpoints.
    /// </summary>
    public class ModelDerivativeClientFactoryUS : OAuth2ClientFactoryBase<IModelDerivativeClientUS>,
        IModelDerivativeClientFactoryUS
    {
        /// <summary>
        /// The three factories differ only in the interface they produce; the region comes from the
        /// options passed to CreateBare.
        /// </summary>
        private readonly IFluentRestClientFactory _fluentRestClientFactory;
        private readonly ILoggerFactory _loggerFactory;

        /// <summary>
        /// Factory constructor
        /// </summary>
        /// <param name="serviceProvider">Service provider to create requested types.</param>
        /// <param name="fluentRestClientFactory">Factory to create FluentRestClient</param>
        /// <param name="loggerFactory">Factory to create logger</param>
        public ModelDerivativeClientFactoryUS(IServiceProvider serviceProvider,
           IFluentRestClientFactory fluentRestClientFactory, ILoggerFactory loggerFactory) : base(serviceProvider, false)
        {
            Check.IsNotNull(fluentRestClientFactory, nameof(fluentRestClientFactory));
            Check.IsNotNull(loggerFactory, nameof(loggerFactory));
            _fluentRestClientFactory = fluentRestClientFactory;
            _loggerFactory = loggerFactory;
        }

        /// <inheritdoc />
        public override IModelDerivativeClientUS CreateBare(RestClientOptions options,
            IRestClientPipelineBuilder builder)
        {
            // All regions log under the ModelDerivativeClient category, so log entries do not show
            // which region served them.
            var logger = _loggerFactory.CreateLogger<ModelDerivativeClient>();
            // Each call creates a new REST client, which the returned ModelDerivativeClient owns
            // and disposes.
            return new ModelDerivativeClient(logger, _fluentRestClientFactory.Create(builder, options));
        }
    }

	/// <summary>
    /// Model Derivative factory for EMEA endpoints.
    /// </summary>
	public class ModelDerivativeClientFactoryEMEA : OAuth2ClientFactoryBase<IModelDerivativeClientEMEA>,
        IModelDerivativeClientFactoryEMEA
    {
        private readonly IFluentRestClientFactory _fluentRestClientFactory;
        private readonly ILoggerFactory _loggerFactory;

        /// <summary>
        /// Factory constructor
        /// </summary>
        /// <param name="serviceProvider">Service provider to create requested types.</param>
        /// <param name="fluentRestClientFactory">Factory to create FluentRestClient</param>
        /// <param name="loggerFactory">Factory to create logger</param>
        public ModelDerivativeClientFactoryEMEA(IServiceProvider serviceProvider,IFluentRestClientFactory fluentRestClientFactory, ILoggerFactory loggerFactory) : base(serviceProvider, false)
        {
            Check.IsNotNull(fluentRestClientFactory, nameof(fluentRestClientFactory));
            Check.IsNotNull(loggerFactory, nameof(loggerFactory));
            _fluentRestClientFactory = fluentRestClientFactory;
            _loggerFactory = loggerFactory;
        }

        /// <inheritdoc />
        public override IModelDerivativeClientEMEA CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder)
        {
            // The logger category is shared with the US factory, so filtering by category cannot
            // separate regions.
            var logger = _loggerFactory.CreateLogger<ModelDerivativeClient>();
            return new ModelDerivativeClient(logger, _fluentRestClientFactory.Create(builder, options));
        }
    }

    /// <summary>
    /// Model Derivative factory for APAC endpoints.
    /// </summary>
	public class ModelDerivativeClientFactoryApac : OAuth2ClientFactoryBase<IModelDerivativeClientApac>,
        IModelDerivativeClientFactoryApac 
    {
        private readonly IFluentRestClientFactory _fluentRestClientFactory;
        private readonly ILoggerFactory _loggerFactory;


        /// <summary>
        /// Factory constructor
        /// </summary>
        /// <param name="serviceProvider">Service provider to create requested types.</param>
        /// <param name="fluentRestClientFactory">Factory to create FluentRestClient</param>
        /// <param name="loggerFactory">Factory to create logger</param>
        public ModelDerivativeClientFactoryApac(IServiceProvider serviceProvider,IFluentRestClientFactory fluentRestClientFactory, ILoggerFactory loggerFactory) : base(serviceProvider, false)
        {
            Check.IsNotNull(fluentRestClientFactory, nameof(fluentRestClientFactory));
            Check.IsNotNull(loggerFactory, nameof(loggerFactory));
            _fluentRestClientFactory = fluentRestClientFactory;
            _loggerFactory = loggerFactory;
        }

        /// <inheritdoc />
        public override IModelDerivativeClientApac CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder)
        {
            // The logger category is shared with the other regions, so filtering by category
            // cannot separate them.
            var logger = _loggerFactory.CreateLogger<ModelDerivativeClient>();
            return new ModelDerivativeClient(logger, _fluentRestClientFactory.Create(builder, options));
        }
    }
}
