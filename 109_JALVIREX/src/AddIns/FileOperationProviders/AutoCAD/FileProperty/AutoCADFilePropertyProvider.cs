/*
 * Reads and writes DWG file properties for the host by delegating to an IFilePropertyService that
 * a singleton hands out for the caller's property manager. Both read and update first ask the
 * service for the DWG file type, and they return an empty NotProcessed result for unrecognized
 * files. A successful read also caches thumbnail bytes taken from the returned properties.
 * GetThumbnailPropertyValueFromFile therefore depends on a preceding GetFileProperties call and
 * returns whatever that call left.
 */
using System;
using System.Collections.Generic;
using System.Resources;

using Common.ManagedUtils;
using DwgFileType = DBXEngineWrapper.DwgFileType;
using IFilePropertyService = JALVIREX.Addins.FileServices.AutoCAD.IFilePropertyService;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Addins.FileServices.AutoCAD;
using JALVIREX.Providers.Contracts;
using SDK = JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.AddIns.FileOperationProviders.AutoCAD.FileProperty
{
    internal sealed class AutoCADFilePropertyProvider : IFilePropertyProvider
    {
        #region Setting Objects defined in constructor
        private IProviderIdentity _providerIdentity;
        private IFileOperationProviderTypesFactory _typesFactory;
        private JALVIREX.Addins.FileServices.AutoCAD.IFilePropertyServiceSingleton _filePropertyServiceSingleton;
        private IFilePropertyUtility _filePropertyUtility;
        #endregion

        public AutoCADFilePropertyProvider(
            JALVIREX.Providers.Contracts.IProviderIdentity providerIdentity,
            JALVIREX.Providers.Contracts.IFileOperationProviderTypesFactory typesFactory,
            JALVIREX.Addins.FileServices.AutoCAD.IFilePropertyServiceSingleton filePropertyServiceSingleton,
            JALVIREX.Providers.Contracts.IFilePropertyUtility filePropertyUtility)
        {
            _providerIdentity = providerIdentity;
            _typesFactory = typesFactory;
            _filePropertyServiceSingleton = filePropertyServiceSingleton;
            _filePropertyUtility = filePropertyUtility;
        }

        public bool SupportsFilePropertiesUpdates => true;
        public bool SupportsBlockProperty => true;
        public string ProviderId => _providerIdentity.ProviderIdString;

        // Temporarily caching the thumbnail bytes for current file (current GetFileProperties call) for first get thumbnail file property call
        private byte[] _thumbnailBytes = null;

        public ResourceManager GetCustomDisplayNameManager()
            => null;

        public IGetFilePropertiesResult GetFileProperties(ISourceFile file, SDK::IProviderPropertyManager propertyManager,
            IFilePropertyCfgMgr filePropertyConfiguration)
        {
            // The service comes from the singleton for this property manager on every call; the
            // provider keeps no service reference of its own.
            IFilePropertyService filePropertyService = _filePropertyServiceSingleton.GetInstance(propertyManager);

            DwgFileType fileType;
            try
            {
                fileType = filePropertyService.GetDwgFileType(file.FileName);
            }
            catch (global::Common.ManagedUtils.SecurityException e)
            {
                // A security failure while detecting the file type becomes a ProcessedWithErrors
                // result with no properties. Only the message is carried, in a new Exception, so
                // the failure does not escape to the host.
                return _typesFactory.CreateGetFilePropertiesResult(
                    Array.Empty<JALVIREX.AddIns.Contracts.IFileProperty>(),
                    Array.Empty<JALVIREX.AddIns.Contracts.IProviderPropertyResult>(),
                    ProcessedStatus.ProcessedWithErrors,
                    new Exception(e.Message));
            }

            // Only DwgFileType.Unrecognized counts as unsupported; every other type goes on to the
            // service.
            if (IsUnSupportedDwgFileType(fileType))
            {
                return _typesFactory.CreateGetFilePropertiesResult(
                    Array.Empty<JALVIREX.AddIns.Contracts.IFileProperty>(),
                    Array.Empty<JALVIREX.AddIns.Contracts.IProviderPropertyResult>(),
                    ProcessedStatus.NotProcessed,
                    null);
            }

            IGetFilePropertiesResult fileResult = filePropertyService.GetFileProperties(file, filePropertyConfiguration, ProviderId);

            // Clearing the cache first means a failed or empty read leaves null rather than the
            // previous file's thumbnail.
            _thumbnailBytes = null;
            // The thumbnail is extracted only when the service reported no exception and returned
            // a non-null property list.
            if ((fileResult.Exception == null) && (fileResult.FileProperties != null))
            {
                _thumbnailBytes = _filePropertyUtility.GetFileThumbnailBytes(fileResult.FileProperties);
            }

            return fileResult;
        }

        private bool IsUnSupportedDwgFileType(DwgFileType fileType)
        {
            switch (fileType)
            {
                case DwgFileType.Unrecognized:
                    return true;

                default:
                    return false;
            }
        }

        public IUpdateFilePropertiesResult UpdateFileProperties(ISourceFile file, IEnumerable<IFileProperty> fileProperties,
            SDK::IProviderPropertyManager propertyManager, IFilePropertyCfgMgr filePropertyConfiguration)
        {
            IFilePropertyService filePropertyService = _filePropertyServiceSingleton.GetInstance(propertyManager);

            // Unlike GetFileProperties, a SecurityException thrown while detecting the type is not
            // caught here and propagates to the caller.
            DwgFileType fileType = filePropertyService.GetDwgFileType(file.FileName);
            if (IsUnSupportedDwgFileType(fileType))
            {
                return _typesFactory.CreateUpdateFilePropertiesResult(
                    Array.Empty<IUpdatedFileProperty>(),
                    Array.Empty<IProviderPropertyResult>(),
                    ProcessedStatus.NotProcessed,
                    null);
            }

            return filePropertyService.UpdateFileProperties(file, fileProperties, filePropertyConfiguration, ProviderId);
        }

        /// <summary>
        /// fileName is ignored: the result is the array cached by this instance's most recent
        /// GetFileProperties call, or null if that call cleared it or none has run.
        /// </summary>
        public byte[] GetThumbnailPropertyValueFromFile(string fileName)
            => _thumbnailBytes;
    }
}
