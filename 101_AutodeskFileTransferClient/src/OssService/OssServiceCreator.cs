/*
 * Builds a ready IOssServiceApi for one OSS endpoint. It fills OssServiceApiOptions from the
 * client configuration and the shared utilities, registers the three-legged OSS client in a fresh
 * service collection, and resolves the client from a provider built just for this call.
 */
using System;
using Autodesk.FileTransfer.Client.Contracts;
using Autodesk.FileTransfer.Client.OssService.Contracts;
using Autodesk.Http.CircuitBreaker;
using Autodesk.Http.Pipeline;
using Microsoft.Extensions.DependencyInjection;

namespace Autodesk.FileTransfer.Client.OssService
{
    internal sealed class OssServiceCreator : IOssServiceCreator
    {
        private readonly ICommonUtils _commonUtils;

        public OssServiceCreator(ICommonUtils commonUtils)
        {
            // A null utilities object fails at construction rather than on the first create call.
            _commonUtils = commonUtils ?? throw new ArgumentNullException(nameof(commonUtils));
        }

        public IOssServiceApi CreateOssServiceApi(Uri ossUri, IClientConfiguration clientConfiguration)
        {
            var services = new ServiceCollection();
            // The breaker config is keyed by the interface name, so it is the string
            // "IOssServiceApi".
            CircuitBreakerConfig circuitBreakerConfig = _commonUtils.CreateCircuitBreakerConfig(nameof(IOssServiceApi));

            Action<IRestClientPipeline> configurePipeline = _commonUtils.ConfigurePipeline;
            // retryAfter is not passed, so the options' default of true applies.
            var ossServiceApiOptions = new OssServiceApiOptions(
                clientConfiguration.TokenProvider,
                clientConfiguration.ResetTokenProvider,
                ossUri,
                circuitBreakerConfig,
                configurePipeline,
                clientConfiguration.Retries
            );

            services.AddOssServiceApiThreeLegged(ossServiceApiOptions);
            // Each call gets its own provider, so clients from separate calls share no
            // container-held singletons.
            ServiceProvider serviceProvider = services.BuildServiceProvider();
            IOssServiceApi ossServiceApi = serviceProvider.GetRequiredService<IOssServiceApi>();
            return ossServiceApi;
        }
    }
}
