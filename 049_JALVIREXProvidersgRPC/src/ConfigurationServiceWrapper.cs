/*
 * Implements the configuration contract by forwarding each call to a generated gRPC client built
 * on the callback channel.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using System;
using static JALVIREX.AddIns.Protobufs.ConfigurationService;

namespace JALVIREX.Providers.gRPC
{
    public sealed class ConfigurationServiceWrapper: IConfigurationService
    {

        public ConfigurationServiceWrapper(JALVIREX.Providers.gRPC.Interfaces.ICallbackChannelProvider callbackChannelProvider)
        {
            _configurationService = new ConfigurationServiceClient(callbackChannelProvider.Channel);
        }

        public IFileReferenceServiceConfiguration? GetFileRefServiceConfiguration(System.Guid providerId)
        {
            // The System.Guid provider id is wrapped in the protobuf Guid message because the
            // generated client takes message types.
            var request = new JALVIREX.AddIns.Protobufs.Guid(providerId);
            return _configurationService.GetFileRefServiceConfiguration(request);
        }

        private readonly ConfigurationServiceClient _configurationService;
    }
}
