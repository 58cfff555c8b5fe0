/*
 * Builds a ready IS3ServiceApi for one S3 endpoint. It fills S3ServiceApiOptions from the client
 * configuration and shared utilities, registers the three-legged S3 client in a fresh service
 * collection, and resolves the client from a provider built just for this call.
 */
using System;
using Autodesk.FileTransfer.Client.Contracts;
using Autodesk.FileTransfer.Client.S3Service.Contracts;
using Autodesk.Http;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.Pipeline;
using Microsoft.Extensions.DependencyInjection;

namespace Autodesk.FileTransfer.Client.S3Service
{
    internal sealed class S3ServiceCreator : IS3ServiceCreator
    {
        private readonly ICommonUtils _commonUtils;

        public S3ServiceCreator(ICommonUtils commonUtils)
        {
            // A null utilities object fails at construction rather than on the first create call.
            _commonUtils = commonUtils ?? throw new ArgumentNullException(nameof(commonUtils));
        }

        public IS3ServiceApi CreateS3ServiceApi(Uri s3Uri, IClientConfiguration clientConfiguration)
        {
            var services = new ServiceCollection();
            // The breaker config is keyed by the interface name, so it is the string
            // "IS3ServiceApi".
            CircuitBreakerConfig circuitBreakerConfig = _commonUtils.CreateCircuitBreakerConfig(nameof(IS3ServiceApi));
            Action<IRestClientPipeline> configurePipeline = _commonUtils.ConfigurePipeline;
            // retryAfter is not passed, so the default of true applies.
            var s3ServiceApiFactoryOptions = new S3ServiceApiOptions(
                clientConfiguration.TokenProvider,
                clientConfiguration.ResetTokenProvider,
                s3Uri,
                circuitBreakerConfig,
                configurePipeline,
                clientConfiguration.Retries
            );

            services.AddS3ServiceApiThreeLegged(s3ServiceApiFactoryOptions);
            // Each call gets its own provider, so clients from separate calls share no
            // container-held singletons.
            ServiceProvider serviceProvider = services.BuildServiceProvider();
            IS3ServiceApi s3ServiceApi = serviceProvider.GetRequiredService<IS3ServiceApi>();
            return s3ServiceApi;
        }
    }
}
