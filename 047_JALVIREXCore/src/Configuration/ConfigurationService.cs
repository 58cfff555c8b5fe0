/*
 * Looks up a provider by id in the configuration of the FileOperationManager singleton, then has
 * the add-in factory build a file-reference service configuration from that provider's references.
 * The explicit interface member forwards to the public method.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Core.Contracts;
using JALVIREX.Core.Utils;
using System;

namespace JALVIREX.Core.Configuration
{
    internal sealed class ConfigurationService:JALVIREX.AddIns.Contracts.IConfigurationService
    {
        private ICoreAddInFactory _addInFactory;
        public ConfigurationService(ICoreAddInFactory addInFactory)
        {
            this._addInFactory = addInFactory;
        }

        public IFileReferenceServiceConfiguration GetFileRefServiceConfiguration(Guid providerId)
        {
           // Result reads the lookup's outcome synchronously before the provider's references are
           // passed on.
           var provider= FileOperationManager.Instance.Configuration.GetProvidersById(providerId).Result;
            return _addInFactory.CreateFileReferenceServiceConfiguration(provider.References);
        }

        IFileReferenceServiceConfiguration JALVIREX.AddIns.Contracts.IConfigurationService.GetFileRefServiceConfiguration(Guid providerId)
        {
            return GetFileRefServiceConfiguration(providerId);
        }
    }
}
