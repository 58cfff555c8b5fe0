/*
 * Adapts a FilePropertyServiceBase to the IFilePropertyProvider interface. Capability flags and
 * the provider id are read straight from the service. For the file operations, the incoming source
 * file, property list and property manager are first converted to view-side types and then handed
 * to the service's abstract methods, whose results are returned directly.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using IFilePropertyService = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties.IFilePropertyService;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils
{
    /// <summary>
    /// Wrapper for file property providers
    /// </summary>
    internal sealed class FilePropertyProviderWrapper : IFilePropertyProvider
    {
        /// <summary>
        /// The service that every member delegates to; the constructor rejects null.
        /// </summary>
        private readonly FilePropertyServiceBase _filePropertyServiceBase;

        public FilePropertyProviderWrapper(FilePropertyServiceBase filePropertyServiceBase) =>
            _filePropertyServiceBase = filePropertyServiceBase ?? throw new ArgumentNullException(nameof(filePropertyServiceBase));

        public bool SupportsFilePropertiesUpdates => _filePropertyServiceBase.SupportsFilePropertiesUpdates;

        public string ProviderId => _filePropertyServiceBase.ProviderId;

        public bool SupportsBlockProperty => _filePropertyServiceBase.SupportsBlockProperty;

        /// <summary>
        /// The base implementation returns null unless a subclass overrides it, and the same holds
        /// for the thumbnail method below.
        /// </summary>
        public ResourceManager GetCustomDisplayNameManager() => _filePropertyServiceBase.GetCustomDisplayNameManager();

        public IGetFilePropertiesResult GetFileProperties(ISourceFile file, IProviderPropertyManager propertyManager, IFilePropertyCfgMgr filePropertyConfiguration)
        {
            // Both arguments are converted before the call, because the service's abstract
            // GetFileProperties takes only view-side types.
            var sourceFile = file.ConvertSourceFileToMaf();
            var providerPropertyManager = propertyManager.ConvertProviderPropertyManagerToMaf();
            return _filePropertyServiceBase.GetFileProperties(sourceFile, providerPropertyManager);
        }

        public byte[] GetThumbnailPropertyValueFromFile(string fileName) => _filePropertyServiceBase.GetThumbnailPropertyValueFromFile(fileName);

        public IUpdateFilePropertiesResult UpdateFileProperties(ISourceFile file, IEnumerable<IFileProperty> fileProperties, IProviderPropertyManager propertyManager, IFilePropertyCfgMgr filePropertyConfiguration)
        {
            var sourceFile = file.ConvertSourceFileToMaf();
            // The enumerable is converted into the FileProperty array expected by the service's
            // abstract UpdateFileProperties.
            var properties = fileProperties.ConvertFilePropertyCollectionToMaf();
            var providerPropertyManager = propertyManager.ConvertProviderPropertyManagerToMaf();
            return _filePropertyServiceBase.UpdateFileProperties(sourceFile, properties, providerPropertyManager);
        }
    }
}
