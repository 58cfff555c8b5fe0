using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.SDK.Common;

namespace JALVIREX.Core.Internal
{
    /// <summary>
    /// Wraps an add-in's IFilePropertyService and forwards property calls to it.
    /// </summary>
    internal class FilePropertyService : FileService
    {
        private FileOperationProviderServiceId _operationProviderServiceId;
        private IFilePropertyService _serviceInterface;

        private FileServiceConfiguration _operationProviderCfg;

        public FilePropertyService(
            Type filePropertyServiceConfigurationType,
            Guid? serviceId,
            IFilePropertyService iService, Guid operationProviderId,
            FileServiceConfiguration operationProviderCfg)
            : base(serviceId)
        {
            // This id pairs the owning provider's id with the configuration type's GUID; the base
            // receives serviceId separately.
            _operationProviderServiceId = new FileOperationProviderServiceId(operationProviderId, filePropertyServiceConfigurationType.GUID);
            _serviceInterface = iService;
            _operationProviderCfg = operationProviderCfg;
        }

        /// <returns><c>true</c> if FilePropertyService is thread safe; <c>false</c> otherwise.</returns>
        public override bool ThreadSafe => _operationProviderCfg.ThreadSafe.Value;

        /// <returns>OperationProviderServiceId of FilePropertyService</returns>
        public override FileOperationProviderServiceId OperationProviderServiceId => _operationProviderServiceId;

        /// <returns>IFilePropertyService of FilePropertyService</returns>
        public override object ServiceInterface => _serviceInterface;

        /// <summary>
        /// Set JALVIREX properties in the addin.
        /// </summary>
        /// <param name="props">Properties to be set in the addin.</param>
        public override void SetProperties(List<ProviderProperty> props)
        {
            // With no add-in interface, setting properties does nothing. props must not be null
            // when an interface is present.
            if (_serviceInterface != null)
            {
                // The names and values are passed as two separate arrays built from the same list,
                // so their order lines up.
                _serviceInterface.SetProperties(props.ToProviderProperties(), props.ToProviderPropertyValueArray());
            }
        }

        /// <summary>
        /// Update JALVIREX properties in the addin.
        /// </summary>
        /// <param name="props">Properties to be updated in the addin.</param>
        public override void UpdateProperties(List<ProviderProperty> props)
        {
            if (_serviceInterface != null)
            {
                _serviceInterface.UpdateProperties(props.ToProviderProperties(), props.ToProviderPropertyValueArray());
            }
        }
    }
}
