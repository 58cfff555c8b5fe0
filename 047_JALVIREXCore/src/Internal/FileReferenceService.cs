/*
 * Wraps a provider's add-in IFileReferenceService as a FileService, pairing it with the provider
 * id and its configuration. Its service id combines the provider id with the reference
 * configuration type's GUID, and ThreadSafe comes from the configuration. Property calls are
 * passed to the add-in interface and do nothing when that interface is null.
 */
using JALVIREX.AddIns.Contracts;
using System;
using System.Collections.Generic;

namespace JALVIREX.Core.Internal
{
    internal class FileReferenceService : FileService
    {
        private FileOperationProviderServiceId _operationProviderServiceId;
        private IFileReferenceService _serviceInterface;
        private FileServiceConfiguration _operationProviderCfg;

        public FileReferenceService(Type fileReferenceServiceConfigurationType, Guid? serviceId, IFileReferenceService iService, Guid operationProviderId, FileServiceConfiguration operationProviderCfg)
            : base(serviceId)
        {
            _operationProviderServiceId = new FileOperationProviderServiceId(operationProviderId, fileReferenceServiceConfigurationType.GUID);
            _serviceInterface = iService;
            _operationProviderCfg = operationProviderCfg;
        }

        public override bool ThreadSafe { get { return _operationProviderCfg.ThreadSafe.Value; } }

        public override FileOperationProviderServiceId OperationProviderServiceId => _operationProviderServiceId;

        public override object ServiceInterface => _serviceInterface;

        public override void SetProperties(List<ProviderProperty> props)
        {
            // Descriptors and values come from the same list in the same order, so position i in
            // each refers to one property.
            _serviceInterface?.SetProperties(props.ToProviderProperties(), props.ToProviderPropertyValueArray());
        }

        public override void UpdateProperties(List<ProviderProperty> props)
        {
            _serviceInterface?.UpdateProperties(props.ToProviderProperties(), props.ToProviderPropertyValueArray());
        }
    }
}
