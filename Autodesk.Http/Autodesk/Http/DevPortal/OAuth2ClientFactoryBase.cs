using System;
using Autodesk.Http.Fluent.Implementation;
using Autodesk.Http.OAuth.Implementation;
using Autodesk.Http.Pipeline;
using Autodesk.Http.Retry;
using Polly;

namespace Autodesk.Http.DevPortal
{
    /// <summary>
    /// Builds a client from its defaults: the pipeline modifiers and the signer go into the handler chain,
    /// retries (Polly), Retry-After and the circuit into the call execution; <see cref="CreateBare"/> makes
    /// the client itself.
    /// </summary>
    public abstract class OAuth2ClientFactoryBase<TClient> : IOAuth2ClientFactory<TClient>
    {
        private readonly bool _requireOAuth2Options;

        protected OAuth2ClientFactoryBase(IServiceProvider serviceProvider, bool requireOAuth2Options)
        {
            ServiceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
            _requireOAuth2Options = requireOAuth2Options;
        }

        protected IServiceProvider ServiceProvider { get; }

        public abstract TClient CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder);

        public TClient Create(ClientDefaultsOptions options)
        {
            if (options?.RestClientOptions == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            if (_requireOAuth2Options && options.OAuth2Options == null)
            {
                throw new ArgumentException("This client needs OAuth2 options.", nameof(options));
            }

            var builder = new RestClientPipelineBuilder();
            if (options.RestClientOptions.ConnectionLimit > 0)
            {
                builder.AddHandlerFirst(new ConcurrencyControlHandler(options.RestClientOptions.ConnectionLimit));
            }

            foreach (var modify in options.RestClientOptions.PipelineModifiers)
            {
                modify(builder, ServiceProvider);
            }

            if (options.RestClientOptions.Authorization?.CustomSigner is { } signer)
            {
                builder.AddHandlerLast(new SigningHandler(signer));
            }

            if (options.Retry is { Retries: > 0 } retry)
            {
                var strategy = retry.GetStrategy?.Invoke(ServiceProvider) ?? new HttpRetryDetectionStrategy();
                builder.Execution.Retry = Policy
                    .Handle<FluentRestException>(ex => ex.Response?.Headers?.RetryAfter == null && strategy.ShouldRetry(ex.Response, ex))
                    .Or<Exception>(ex => !(ex is FluentRestException) && strategy.ShouldRetry(null, ex))
                    .WaitAndRetryAsync(retry.Retries, attempt => Backoff(retry, attempt));
            }

            if (options.RetryAfter != null)
            {
                builder.Execution.RetryAfterTolerance = options.RetryAfter.Tolerance;
            }

            builder.Execution.CircuitBreaker = options.GetCircuitBreakerPolicy?.Invoke(ServiceProvider);
            return CreateBare(options.RestClientOptions, builder);
        }

        private static TimeSpan Backoff(ClientDefaultsRetryOptions retry, int attempt)
        {
            var wait = retry.Min + TimeSpan.FromTicks(retry.Delta.Ticks * (1L << Math.Min(attempt - 1, 20)));
            return wait > retry.Max ? retry.Max : wait;
        }
    }
}
