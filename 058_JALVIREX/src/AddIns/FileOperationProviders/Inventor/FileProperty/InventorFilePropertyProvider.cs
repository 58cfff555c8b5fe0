using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.FileServices.Inventor;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;

using System;
using System.Collections.Generic;
using System.Resources;
using System.Threading;

namespace JALVIREX.AddIns.FileOperationProviders.Inventor.FileProperty
{
    /// <summary>
    /// Reads and writes file properties through the shared service, and keeps the thumbnail from
    /// the last successful read for GetThumbnailPropertyValueFromFile.
    /// </summary>
    internal sealed class InventorFilePropertyProvider : IFilePropertyProvider
    {
        private readonly IProviderIdentity _providerIdentity;

        private readonly IFilePropertyUtility _filePropertyUtility;

        private readonly IFilePropertyServiceSingleton _filePropertyServiceSingleton;

        /// <summary>
        /// Holds the thumbnail from the most recent GetFileProperties call on the current thread.
        /// Because the provider is a singleton, each thread keeps its own value.
        /// </summary>
        private readonly ThreadLocal<byte[]> _thumbnailBytes = new ThreadLocal<byte[]>();

        public InventorFilePropertyProvider(
            IProviderIdentity providerIdentity,
            IFilePropertyUtility filePropertyUtility,
            IFilePropertyServiceSingleton filePropertyServiceSingleton)
        {
            // These are stored without null checks, so a missing dependency shows up only when it
            // is first used.
            _providerIdentity = providerIdentity;
            _filePropertyUtility = filePropertyUtility;
            _filePropertyServiceSingleton = filePropertyServiceSingleton;
        }

        public bool SupportsFilePropertiesUpdates => true;

        public bool SupportsBlockProperty => true;

        public string ProviderId => _providerIdentity.ProviderIdString;

        /// <summary>
        /// Null means the provider gives no custom display-name resources.
        /// </summary>
        public ResourceManager GetCustomDisplayNameManager() => null;

        public IGetFilePropertiesResult GetFileProperties(ISourceFile file, IProviderPropertyManager propertyManager, IFilePropertyCfgMgr filePropertyConfiguration)
        {
            // The provider ID is passed with each request so the service can tag the properties it
            // returns.
            IGetFilePropertiesResult result = _filePropertyServiceSingleton.GetInstance().GetFileProperties(file, filePropertyConfiguration, ProviderId);

            // Cleared first so a failed or empty read never leaves the previous file's thumbnail
            // behind.
            _thumbnailBytes.Value = null;
            if (result.Exception == null && result.FileProperties != null)
            {
                _thumbnailBytes.Value = _filePropertyUtility.GetFileThumbnailBytes(result.FileProperties);
            }

            return result;
        }

        public IUpdateFilePropertiesResult UpdateFileProperties(ISourceFile file, IEnumerable<IFileProperty> fileProperties, IProviderPropertyManager propertyManager, IFilePropertyCfgMgr filePropertyConfiguration) => _filePropertyServiceSingleton.GetInstance().UpdateFileProperties(file, fileProperties, filePropertyConfiguration, ProviderId);

        /// <summary>
        /// The file name is not used; this returns whatever the last GetFileProperties call on this
        /// thread stored, or null if that read failed or nothing was read yet.
        /// </summary>
        public byte[] GetThumbnailPropertyValueFromFile(string fileName) => _thumbnailBytes.Value;
    }
}
