/*
 * Creates the provider process service from a provider stopper and a protobuf factory, both
 * null-checked at construction. Each call returns a new instance.
 */
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Providers.gRPC.ServiceImplementations;
using System;

namespace JALVIREX.Providers.gRPC
{
    internal sealed class ProvidersGrpcFactory: IProvidersGrpcFactory
    {
        public ProvidersGrpcFactory(IProviderStopper providerStopper, IProtobufFactory protobufFactory)
        {
            this.providerStopper = providerStopper ?? throw new ArgumentNullException(nameof(providerStopper));
            this.protobufFactory = protobufFactory ?? throw new ArgumentNullException(nameof(protobufFactory));
        }

        /// <summary>
        /// ProvidersServiceRegisterer registers the result under IProviderProcess.
        /// </summary>
        public ProviderProcessService CreateProviderProcessService() => new ProviderProcessService(providerStopper, protobufFactory);

        private readonly IProviderStopper providerStopper;
        private readonly IProtobufFactory protobufFactory;
    }
}
