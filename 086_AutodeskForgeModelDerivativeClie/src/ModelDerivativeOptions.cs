namespace Autodesk.Forge.Model.Derivative.Client
{
    using System;
    using System.Threading.Tasks;
    using System.Threading;
    using Autodesk.Extensions;
    using Http;
    using Http.DevPortal;
    using Http.CircuitBreaker;
    using Http.OAuth.Implementation;
    using Http.OAuth;

    /// <summary>
    /// Shared options for model derivative clients.
    /// </summary>
    public abstract class ModelDerivativeSharedOptions
    {
        /// <summary>
        /// The options to configure the underlying <see cref='RestClientOptions'/>.
        /// </summary>
        public RestClientOptions RestClientOptions { get; set; } = new RestClientOptions();

        /// <summary>
        /// The number of times to retry the requests to the DPU endpoints.
        /// Default value is 3.
        /// </summary>
        public int Retries { get; set; } = 3;

        /// <summary>
        /// Indicates whether to honor the <see cref='RetryAfterPolicyBase'/> if present.
        /// Default value is true.
        /// </summary>
        public bool RetryAfter { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelDerivativeSharedOptions"/> class.
        /// </summary>
        protected ModelDerivativeSharedOptions()
        {
            // With these defaults the breaker opens for 15 seconds once at least 16 calls in a
            // 13-second window show a 60% failure ratio.
            CircuitBreaker = new CircuitBreakerConfig { DurationOfBreak = TimeSpan.FromSeconds(15), FailureThreshold = 0.6, MinimumThroughput = 16, Name = $"IModelDerivativeClient-CircuitBreaker", SamplingWindow = TimeSpan.FromSeconds(13) };
        }

        /// <summary>
        /// Configuration for <see cref="CircuitBreakerMiddleware"/>.
        /// </summary>
        public CircuitBreakerConfig CircuitBreaker { get; set; }

        /// <summary>
        /// Get the <see cref='ClientDefaultsOptions'/> with the options specified in <see cref='ModelDerivativeSharedOptions'/>.
        /// </summary>
        /// <param name="oauthOptions">The options to apply for OAuth2 authentication.</param>
        /// <returns>ClientDefaultsOptions with the options specified in <see cref='ModelDerivativeSharedOptions'/>.</returns>
        protected ClientDefaultsOptions GetDefaultOptions(PipelineOptions oauthOptions)
        {
            // Retry middleware is enabled only for a positive count, so zero or a negative value
            // turns retries off instead of being an error.
            var options = ClientDefaultsOptions.GetDefaultOptions("IModelDerivativeClient", this.CircuitBreaker, this.Retries > 0, this.RetryAfter);
            if (this.Retries > 0)
            {
                options.Retry.Retries = this.Retries;
            }
            // The options object is passed by reference, so later changes to RestClientOptions
            // also reach the built defaults.
            options.RestClientOptions = this.RestClientOptions;
            options.OAuth2Options = oauthOptions;

            return options;
        }
    }

    /// <summary>
    /// Create three-legged client options for model derivative clients.
    /// </summary>
    public class ModelDerivativeThreeLeggedOptions : ModelDerivativeSharedOptions
    {
        /// <summary>
        /// Gets or sets the token provider called during authentication to get the access token.
        /// </summary>
        public Func<CancellationToken, Task<string>> DesktopTokenProvider { get; set; }

        /// <summary>
        /// Gets or sets the action called when the provided token from user is not valid.
        /// </summary>
        public Action DesktopTokenInvalidate { get; set; }

        /// <summary>
        /// Get the <see cref='ClientDefaultsOptions'/> with the options specified in <see cref='ModelDerivativeThreeLeggedOptions'/>.
        /// </summary>
        /// <returns>ClientDefaultsOptions with the options specified in <see cref='ModelDerivativeThreeLeggedOptions'/>.</returns>
        public ClientDefaultsOptions GetDefaultOptions()
        {
            // Authorization must already exist, because the signer is set on it rather than being
            // created here.
            Check.IsNotNull(this.RestClientOptions, nameof(this.RestClientOptions));
            Check.IsNotNull(this.RestClientOptions.Authorization, nameof(this.RestClientOptions.Authorization));

            // Each call replaces the signer and changes the shared RestClientOptions in place, so
            // the token callbacks must be set before this call.
            this.RestClientOptions.Authorization.CustomSigner = new DesktopRequestSigner(this.DesktopTokenProvider, this.DesktopTokenInvalidate);
            // No OAuth2 pipeline options are passed, because signing is done by the desktop signer
            // instead.
            return this.GetDefaultOptions(null);
        }
    }

    /// <summary>
    /// Create US three-legged client options for model derivative clients.
    /// </summary>
    public class ModelDerivativeThreeLeggedOptionsUS : ModelDerivativeThreeLeggedOptions
    {
    }

    /// <summary>
    /// Create EMEA three-legged client options for model derivative clients.
    /// </summary>
    public class ModelDerivativeThreeLeggedOptionsEMEA : ModelDerivativeThreeLeggedOptions
    {
    }

    /// <summary>
    /// Create APAC three-legged client options for model derivative clients.
    /// </summary>
    public class ModelDerivativeThreeLeggedOptionsApac : ModelDerivativeThreeLeggedOptions
    {
    }

    /// <summary>
    /// Create two-legged client options for model derivative clients.
    /// </summary>
    public class ModelDerivativeTwoLeggedOptions : ModelDerivativeSharedOptions
    {
        /// <summary>
        /// Client defaults options for model derivative clients.
        /// </summary>
        /// <returns>The configuration of the Client Defaults.</returns>
        public ClientDefaultsOptions GetDefaultOptions()
        {
            // Two-legged sign-in passes its own OAuth2 options, unlike the three-legged path,
            // which uses a custom signer.
            return this.GetDefaultOptions(this.OAuth2Options);
        }

        /// <summary>
        /// Get and set options that configure OAuth 2-legged for model derivative clients.
        /// </summary>
        public PipelineOptions OAuth2Options { get; set; } = new PipelineOptions();
    }

    /// <summary>
    /// Create US two-legged client options for model derivative clients.
    /// </summary>
    public class ModelDerivativeTwoLeggedOptionsUS : ModelDerivativeTwoLeggedOptions
    {
    }

    /// <summary>
    /// Create EMEA two-legged client options for model derivative clients.
    /// </summary>
    public class ModelDerivativeTwoLeggedOptionsEMEA : ModelDerivativeTwoLeggedOptions
    {
    }

    /// <summary>
    /// Create APAC two-legged client options for model derivative clients.
    /// </summary>
    public class ModelDerivativeTwoLeggedOptionsApac : ModelDerivativeTwoLeggedOptions
    {
    }
}
