/*
 * Lets a contract file property service be called through either the MAF view interface or the
 * contract interface. Each MAF-typed method converts its arguments to contract types, calls the
 * wrapped service, and converts the result back to MAF. Each contract-typed overload forwards the
 * call unchanged. The wrapped service is the only state, so no call here depends on any earlier
 * one; any required call order, such as Initialize before the property calls, comes from the
 * wrapped service.
 */
using System;
using System.Collections.Generic;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion
{
    using Contracts = JALVIREX.AddIns.Contracts;

    // Wraps the Contract IFilePropertyService to expose the MAF-typed interface
    internal sealed class FilePropertyServiceWrapper :
        IFilePropertyService,
        Contracts.IFilePropertyService
    {
        /// <summary>
        /// Every call on this class ends here, whichever interface the caller uses.
        /// </summary>
        private readonly Contracts.IFilePropertyService service;

        public FilePropertyServiceWrapper(Contracts.IFilePropertyService service)
        {
            this.service = service ?? throw new ArgumentNullException(nameof(service));
        }

        #region IFilePropertyService implementation

        public bool SupportsUpdate => service.SupportsUpdate;

        public FilePropertyDefinitionResult CreateCustomPropertyDefinition(string displayName, DataTypeEnum dataType)
        {
            // The data type enum is converted before the call, because the wrapped service accepts
            // only the contract enum.
            var contractDataType = dataType.ConvertDataTypeEnumToContract();
            return service.CreateCustomPropertyDefinition(displayName, contractDataType).ConvertFilePropertyDefinitionResultToMaf();
        }

        /// <summary>
        /// The contract overloads are public and differ from the MAF ones only in parameter types,
        /// so the compiler picks one of them from the static types of the arguments.
        /// </summary>
        public Contracts.IFilePropertyDefinitionResult CreateCustomPropertyDefinition(string displayName, Contracts.DataTypeEnum dataType)
        {
            return service.CreateCustomPropertyDefinition(displayName, dataType);
        }

        public IFilePropertyServiceCustomConfiguration GetCustomConfiguration()
        {
            var result = service.GetCustomConfiguration();
            // A null from the wrapped service is passed on as null instead of going through
            // conversion.
            if (result == null)
                return null;
            return result.ConvertFilePropertyServiceCustomConfigurationToMaf();
        }

        public GetFilePropertiesResult GetFileProperties(SourceFile file, IDictionary<string, string> properties)
        {
            // The MAF SourceFile is cast rather than converted, so the instance passed in must
            // also implement the contract interface or the cast throws.
            return service.GetFileProperties((Contracts.ISourceFile)file, properties).ConvertGetFilePropertiesResultToMaf();
        }

        public Contracts.IGetFilePropertiesResult GetFileProperties(Contracts.ISourceFile file, IDictionary<string, string> properties)
        {
            return service.GetFileProperties(file, properties);
        }

        public FilePropertyDefinitionResult GetFilePropertyDefinition(string propId, string propSetId, DataTypeEnum dataType)
        {
            var contractDataType = dataType.ConvertDataTypeEnumToContract();
            return service.GetFilePropertyDefinition(propId, propSetId, contractDataType).ConvertFilePropertyDefinitionResultToMaf();
        }

        public Contracts.IFilePropertyDefinitionResult GetFilePropertyDefinition(string propId, string propSetId, Contracts.DataTypeEnum dataType)
        {
            return service.GetFilePropertyDefinition(propId, propSetId, dataType);
        }

        public void Initialize(IFilePropertyServiceCustomConfiguration customConfig)
        {
            // Initialize uses the same kind of cast: the MAF custom configuration object must also
            // implement the contract interface.
            service.Initialize((Contracts.IFilePropertyServiceCustomConfiguration)customConfig);
        }

        public void Initialize(Contracts.IFilePropertyServiceCustomConfiguration customConfig)
        {
            service.Initialize(customConfig);
        }

        public void SetProperties(ProviderProperty[] properties, IList<string> values)
        {
            // Only the property descriptors are converted. The values list is passed on unchanged
            // because IList<string> already satisfies IEnumerable<string>.
            var contractProperties = properties.ConvertProviderPropertyCollectionToContract();
            service.SetProperties(contractProperties, values);
        }

        public void SetProperties(IEnumerable<Contracts.IProviderProperty> properties, IEnumerable<string> values)
        {
            service.SetProperties(properties, values);
        }

        public void UpdateCustomConfiguration(IFilePropertyServiceCustomConfiguration customConfig)
        {
            service.UpdateCustomConfiguration((Contracts.IFilePropertyServiceCustomConfiguration)customConfig);
        }

        public void UpdateCustomConfiguration(Contracts.IFilePropertyServiceCustomConfiguration customConfig)
        {
            service.UpdateCustomConfiguration(customConfig);
        }

        public UpdateFilePropertiesResult UpdateFileProperties(SourceFile file, FilePropertyIn[] fileProperties, IDictionary<string, string> properties)
        {
            // The incoming properties are converted to contract form, the file is cast, and the
            // contract result is converted back to MAF before it is returned.
            var contractFileProps = fileProperties.ConvertFilePropertyInCollectionToContract();
            return service.UpdateFileProperties((Contracts.ISourceFile)file, contractFileProps, properties).ConvertUpdateFilePropertiesResultToMaf();
        }

        public Contracts.IUpdateFilePropertiesResult UpdateFileProperties(Contracts.ISourceFile file, IEnumerable<Contracts.IFilePropertyIn> fileProperties, IDictionary<string, string> properties)
        {
            return service.UpdateFileProperties(file, fileProperties, properties);
        }

        public void UpdateProperties(ProviderProperty[] properties, IList<string> values)
        {
            var contractProperties = properties.ConvertProviderPropertyCollectionToContract();
            service.UpdateProperties(contractProperties, values);
        }

        public void UpdateProperties(IEnumerable<Contracts.IProviderProperty> properties, IEnumerable<string> values)
        {
            service.UpdateProperties(properties, values);
        }

        /// <summary>
        /// This member alone is explicit because its parameter list matches the public MAF version
        /// and only the return type differs, which C# cannot overload.
        /// </summary>
        Contracts.IFilePropertyServiceCustomConfiguration Contracts.IFilePropertyService.GetCustomConfiguration()
        {
            return service.GetCustomConfiguration();
        }

        #endregion
    }
}
