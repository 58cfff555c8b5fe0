/*
 * Serves configuration queries from the remote add-in by passing them to a host
 * IConfigurationService. The constructor checks its dependencies and then binds the instance onto
 * the given binder, so it is reachable as soon as it is constructed. Each request carries a Guid
 * message whose SystemGuid field goes unchanged to the managed service. The contract result is
 * then turned into a protobuf reply by the contract-to-protobuf factory.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using Grpc.Core;
using System;
using System.Threading.Tasks;

namespace JALVIREX.Core.gRPC
{
    /// <summary>
    /// Inherits the generated ConfigurationServiceBase, so gRPC dispatches calls to the overrides
    /// below.
    /// </summary>
    internal sealed class ConfigurationService : AddIns.Protobufs.ConfigurationService.ConfigurationServiceBase
    {
        private readonly IConfigurationService _configurationService;
        private readonly IProtobufFactory _protobufFactory;
        private readonly IContractToProtobufFactory _contractToProtobufFactory;

        /// <summary>
        /// Initialize a new instance of the <see cref="ConfigurationService"/> class.
        /// </summary>
        /// <param name="service">Managed configuration service</param>
        public ConfigurationService(IConfigurationService service, IProtobufFactory protobufFactory, ServiceBinderBase serviceBinderBase, IContractToProtobufFactory contractToProtobufFactory)
        {
            _configurationService = service ?? throw new ArgumentNullException(nameof(service));
            _protobufFactory = protobufFactory ?? throw new ArgumentNullException(nameof(protobufFactory));
            _contractToProtobufFactory = contractToProtobufFactory ?? throw new ArgumentNullException(nameof(contractToProtobufFactory));
            // Binding comes last, after every field is assigned, so a call dispatched right after
            // registration never finds a null field.
            AddIns.Protobufs.ConfigurationService.BindService(serviceBinderBase, this);
        }

        #region Overrides

        public override Task<FileReferenceServiceConfigurationMessage> GetFileRefServiceConfiguration(AddIns.Protobufs.Guid request, ServerCallContext context)
        {
            var guidValue = request.SystemGuid;

            // The managed service runs synchronously on the handler thread, and context is not
            // used.
            var configuration = _configurationService.GetFileRefServiceConfiguration(guidValue);

            // Task.FromResult wraps the already converted message in a completed task, because the
            // work is finished before the handler returns.
            return Task.FromResult(_contractToProtobufFactory.CreateFileReferenceServiceConfigurationMessage(configuration));
        }
        #endregion
    }
}
