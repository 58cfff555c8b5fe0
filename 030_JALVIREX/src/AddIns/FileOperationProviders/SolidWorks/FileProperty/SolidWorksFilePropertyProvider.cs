/*
 * Adapts a shared file-property service to IFilePropertyProvider and keeps the thumbnail from the
 * latest read. GetFileProperties gets the service from IFilePropertyServiceSingleton.GetInstance()
 * and then has IFilePropertyUtility take thumbnail bytes from the returned properties into a
 * field. GetThumbnailPropertyValueFromFile hands back that field, so properties must be read
 * before the thumbnail is asked for, and each read replaces what the last one left. Updates go
 * straight to the same service.
 */
using JALVIREX.Addins.FileServices.SolidWorks;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

namespace JALVIREX.AddIns.FileOperationProviders.SolidWorks.FileProperty
{
    sealed internal class SolidWorksFilePropertyProvider : IFilePropertyProvider
    {
        private readonly IProviderIdentity _providerIdentity;
        private readonly IFilePropertyUtility _filePropertyUtility;
        private readonly IFilePropertyServiceSingleton _filePropertyServiceSingleton;

        // store the thumbnail bytes for caller to pull back
        byte[] _thumbnailBytes;

        public SolidWorksFilePropertyProvider(IProviderIdentity providerIdentity, IFilePropertyUtility filePropertyUtility, IFilePropertyServiceSingleton filePropertyServiceSingleton)
        {
            _providerIdentity = providerIdentity;
            _filePropertyUtility = filePropertyUtility;
            _filePropertyServiceSingleton = filePropertyServiceSingleton;
        }

        public bool SupportsFilePropertiesUpdates => true;

        public bool SupportsBlockProperty => false;

        public string ProviderId => this._providerIdentity.ProviderIdString;

        public ResourceManager GetCustomDisplayNameManager() => null;

        public IGetFilePropertiesResult GetFileProperties(ISourceFile file, IProviderPropertyManager propertyManager, IFilePropertyCfgMgr filePropertyConfiguration)
        {
            var getFilePropertiesResult = _filePropertyServiceSingleton.GetInstance().GetProperties(file, propertyManager, filePropertyConfiguration, this.ProviderId);
            // Cleared before the check, so a failed read or one without properties never leaves an
            // earlier file's thumbnail behind.
            _thumbnailBytes = null;

            // Store the thumbnail bytes in case the caller needs them.
            if (getFilePropertiesResult.Exception == null && getFilePropertiesResult.FileProperties != null)
            {
                _thumbnailBytes = _filePropertyUtility.GetFileThumbnailBytes(getFilePropertiesResult.FileProperties);
            }

            return getFilePropertiesResult;
        }

        public IUpdateFilePropertiesResult UpdateFileProperties(ISourceFile file, IEnumerable<IFileProperty> fileProperties, IProviderPropertyManager propertyManager, IFilePropertyCfgMgr filePropertyConfiguration)
        {
            var filePropertyService = _filePropertyServiceSingleton.GetInstance();
            // ToArray walks the incoming sequence once before the call, so a null fileProperties
            // throws ArgumentNullException here. The service instance is both the target and one
            // of the arguments.
            return filePropertyService.UpdateProperties(file, fileProperties.ToArray(), filePropertyService, propertyManager, filePropertyConfiguration);
        }

        public byte[] GetThumbnailPropertyValueFromFile(string fileName)
        {
            // fileName is not used; the result is whatever the last GetFileProperties stored,
            // possibly null.
            return _thumbnailBytes;
        }
    }
}
