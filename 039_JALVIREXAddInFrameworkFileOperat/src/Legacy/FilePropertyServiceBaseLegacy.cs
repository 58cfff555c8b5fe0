using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Log;
using Logging = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Log.Logging;
using JALVIREX.Common.Utils;
using JALVIREX.Providers;
using JALVIREX.Providers.Contracts;
using JALVIREX.SDK.Common;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Drawing;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    /// <summary>
    /// This class provides legacy core support to any FilePropertyServiceBase using the DefaultFilePropertyProvider.
    /// The legacy section helps to avoid changing a lot of code in the new DefaultFilePropertyProvider,
    /// which should and will be changed or removed completely.
    /// Further, it provides legacy fall back for any provider, which derived from the old FilePropertyServiceBase.
    /// </summary>
    public sealed partial class FilePropertyServiceBaseLegacy : FileServiceBase, IFilePropertyServiceBaseInternal
    {
        private FilePropertyServiceBase m_filePropertyServiceBase;

        private FilePropertyCfgMgr m_filePropertyConfiguration;

        private FilePropertyServiceCustomConfiguration m_customConfig;

        /// <summary>
        /// Thumbnail generation source configuration section of the FilePropertyService.
        /// The thumbnail generation source configuration is read only once as it will not change during the runtime of the provider.
        /// </summary>
        private FileThumbnailSourceCfg m_fileThumbnailSourceCfg;

        private bool m_fileThumbnailSourceCfgChecked;

        /// <summary>
        /// Windows shell thumbnail generation source configuration section of the FilePropertyService.
        /// The windows shell thumbnail generation source configuration is read only once as it will not change during the runtime of the provider.
        /// </summary>
        private WindowsShellThumbnailSourceCfg m_winShellThumbnailSourceCfg;

        private bool m_winShellThumbnailSourceCfgChecked;

        /// <summary>
        /// The constructor of the legacy implementation of the IFilePropertyServiceBaseInternal contract.
        /// </summary>
        /// <param name="filePropertyServiceBase">Instance of the FilePropertyServiceBase.</param>
        public FilePropertyServiceBaseLegacy(FilePropertyServiceBase filePropertyServiceBase)
        {
            // The wrapped legacy service provides the provider id, the custom display name manager
            // and the actual get and update operations.
            m_filePropertyServiceBase = filePropertyServiceBase;
            // Default settings exist before the first read, so the properties below can return
            // them when reading the app settings throws.
            m_fileThumbnailSourceCfg = new FileThumbnailSourceCfg();
            m_winShellThumbnailSourceCfg = new WindowsShellThumbnailSourceCfg();
        }

        public FilePropertyCfgMgr FilePropertyConfiguration
        {
            get
            {
                // The configuration is created on first use from the path in the app settings,
                // resolved against this assembly's directory. After that it is cached for the
                // lifetime of this instance.
                if (m_filePropertyConfiguration == null)
                {
                    string configFilePath = ConfigurationManager.AppSettings["FilePropertyService.ConfigurationFileLocation"];
                    string assemblyDirectory = Assembly.GetExecutingAssembly().GetAssemblyDirectory();
                    m_filePropertyConfiguration = new FilePropertyCfgMgr(assemblyDirectory.GetAbsolutePath(configFilePath, false), m_filePropertyServiceBase.GetCustomDisplayNameManager());
                }
                return m_filePropertyConfiguration;
            }
        }

        /// <summary>
        /// Read only once the thumbnail generation source configuration as it will not change during the runtime of the provider.
        /// </summary>
        /// <returns>The file thumbnail generation source configuration.</returns>
        public FileThumbnailSourceCfg FileThumbnailSourceCfg
        {
            get
            {
                if (!m_fileThumbnailSourceCfgChecked)
                {
                    // The flag is set before the read, so a failed read is not retried. The
                    // defaults from the constructor are then kept for the rest of the runtime.
                    m_fileThumbnailSourceCfgChecked = true;
                    try
                    {
                        m_fileThumbnailSourceCfg = FileThumbnailSourceCfg.Construct(
                            ConfigurationManager.AppSettings["FilePropertyService.FileThumbnailSource.Enabled"],
                            ConfigurationManager.AppSettings["FilePropertyService.FileThumbnailSource.OptimizedQuality"],
                            ConfigurationManager.AppSettings["FilePropertyService.FileThumbnailSource.MaxSize"],
                            ConfigurationManager.AppSettings["FilePropertyService.FileThumbnailSource.AllowScaleUp"]);
                    }
                    catch (Exception ex)
                    {
                        Logging.LogError(ex.ToString());
                        // keep the default configuration
                    }
                }
                return m_fileThumbnailSourceCfg;
            }
        }

        /// <summary>
        /// Read only once the windows shell thumbnail generation source configuration as it will not change during the runtime of the provider.
        /// </summary>
        /// <returns>The windows shell thumbnail generation source configuration.</returns>
        public WindowsShellThumbnailSourceCfg WindowsShellThumbnailSourceCfg
        {
            get
            {
                if (!m_winShellThumbnailSourceCfgChecked)
                {
                    // The flag is set before the read, so a failed read is not retried and the
                    // default settings stay in place.
                    m_winShellThumbnailSourceCfgChecked = true;
                    try
                    {
                        m_winShellThumbnailSourceCfg = WindowsShellThumbnailSourceCfg.Construct(
                            ConfigurationManager.AppSettings["FilePropertyService.WindowsShellThumbnailSource.Enabled"],
                            ConfigurationManager.AppSettings["FilePropertyService.WindowsShellThumbnailSource.OptimizedQuality"],
                            ConfigurationManager.AppSettings["FilePropertyService.WindowsShellThumbnailSource.MaxSize"]);
                    }
                    catch (Exception ex)
                    {
                        Logging.LogError(ex.ToString());
                        // keep the default configuration
                    }
                }
                return m_winShellThumbnailSourceCfg;
            }
        }

        /// <summary>
        /// Specifies whether this provider supports updates. Legacy implementation redirects to the former FilePropertyServiceBase.
        /// </summary>
        public bool SupportsUpdate
        {
            get
            {
                return m_filePropertyServiceBase.SupportsFilePropertiesUpdates;
            }
        }

        /// <summary>
        /// Gets the file property configuration.
        /// </summary>
        IFilePropertyCfgMgr IFilePropertyServiceBaseInternal.FilePropertyConfiguration
        {
            get { return this.FilePropertyConfiguration; }
        }

        IFileThumbnailSourceCfg IFilePropertyServiceBaseInternal.FileThumbnailSourceCfg
        {
            get { return this.FileThumbnailSourceCfg; }
        }

        IWindowsShellThumbnailSourceCfg IFilePropertyServiceBaseInternal.WindowsShellThumbnailSourceCfg
        {
            get { return this.WindowsShellThumbnailSourceCfg; }
        }

        /// <summary>
        /// Indicates whether this property provider supports block properties. All properties will be send to the provider. This legacy section cannot determine if a property is handled. It makes a catch all.
        /// </summary>
        public bool SupportsBlockProperty
        {
            get
            {
                // This always returns false, so every property is passed to the wrapped provider.
                return false;
            }
        }

        /// <summary>
        /// Defines the initial configuration or configuration updates.
        /// </summary>
        /// <param name="customConfig">The custom configuration used to initialize or update the provider.</param>
        public void Initialize(IFilePropertyServiceCustomConfiguration customConfig)
        {
            // Any object that is not a FilePropertyServiceCustomConfiguration clears the stored
            // configuration to null, and GetCustomConfiguration then returns null.
            m_customConfig = customConfig as FilePropertyServiceCustomConfiguration;
            if (m_customConfig == null)
            {
                Logging.LogMessage("Custom configuration is not available");
                return;
            }
        }

        /// <summary>
        /// Gets the custom configuration object, which can be used by a provider to initialize or update
        /// or update its configuration properties in the FilePropertyService.Configuration file.
        /// </summary>
        /// <returns>Returns the custom configuration if any has been specified, otherwise null.</returns>
        public IFilePropertyServiceCustomConfiguration GetCustomConfiguration()
        {
            return m_customConfig;
        }

        /// <summary>
        /// This is the update callback for the provider to update its provider configuration.
        /// It is up to the provider config manager to ensure that the provider configuration information is persisted if appropriate.
        /// </summary>
        /// <param name="customConfig">The updated custom configuration.</param>
        public void UpdateCustomConfiguration(IFilePropertyServiceCustomConfiguration customConfig)
        {
            // for the moment nothing to do because the config file a read only and it will not be changed by addin
        }

        /// <summary>
        /// Gets the file properties of the given file. The properties for which values are
        /// to be returned is decided based on the client’s known set of file properties.
        /// </summary>
        /// <param name="file">The file we want to get the properties for.</param>
        /// <param name="properties">The properties of a file, which can carry additional information.</param>
        /// <returns>The property values of a file.</returns>
        public GetFilePropertiesResult GetFileProperties(SourceFile file, IDictionary<string, string> properties)
        {
            try
            {
                ProviderPropertyManagerInstance propertyManagerInstance = GetPropertyManagerInstance(properties);

                // When this provider property is set, the whole provider process ends at once with
                // exit code 1 and no result is returned. The same check is repeated in
                // UpdateFileProperties.
                if (propertyManagerInstance.GetProperty("Operation.ExitProviderProcess").GetValueAsBool())
                {
                    Environment.Exit(1);
                }

                var getFilePropertiesResult = m_filePropertyServiceBase.GetFileProperties(file, propertyManagerInstance);

                // A null collection from the provider becomes an empty list, so the merging steps
                // below can add to it without null checks.
                var optimizedFileProperties = getFilePropertiesResult.FileProperties == null ? new List<FileProperty>() : getFilePropertiesResult.FileProperties.ToList();
                var optimizedProviderPropResults = getFilePropertiesResult.ResultProperties == null ? new List<ProviderPropertyResult>() : getFilePropertiesResult.ResultProperties.ToList();

                // When the provider failed and did not report Processed, the lists are returned
                // without any thumbnail or standard-property completion.
                if (getFilePropertiesResult.Exception != null && getFilePropertiesResult.ProcessedStatus != ProcessedStatus.Processed)
                {
                    return new GetFilePropertiesResult(optimizedFileProperties.ToEmptyArray(), optimizedProviderPropResults.ToEmptyArray(), getFilePropertiesResult.ProcessedStatus, getFilePropertiesResult.Exception);
                }

                // Property id "17" in this property set with the Image data type is the thumbnail
                // definition that the provider looks up. If the lookup fails, or the property is
                // undefined or has no read/write access, the provider's own result is returned
                // without a generated thumbnail.
                FilePropertyDefinitionResult thumbnailPropGetResult = this.FilePropertyConfiguration.GetFilePropertyDefinition("17", "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}", DataTypeEnum.Image, m_filePropertyServiceBase.ProviderId);
                FileProperty thumbnailPropDef = thumbnailPropGetResult.FilePropertyDefinition;

                if(thumbnailPropGetResult.Success && thumbnailPropDef.IsDefined && thumbnailPropDef.ReadWrite != ReadWriteEnum.None)
                {
                    byte[] thumbnailPropValue = GetThumbnailPropertyValue(file.FileName, propertyManagerInstance, optimizedProviderPropResults);

                    // The match needs the id, the set id and the data type together, the same
                    // triple used for the standard properties below. A thumbnail the provider
                    // returned is therefore replaced by the generated one instead of being listed
                    // twice.
                    int existingThumbnailPropIndex = optimizedFileProperties.FindIndex(prop => prop.PropId == thumbnailPropDef.PropId && prop.PropSetId == thumbnailPropDef.PropSetId && prop.PropertyDataType == thumbnailPropDef.PropertyDataType);

                    if (existingThumbnailPropIndex >= 0)
                    {
                        // If the provider's own thumbnail carried an exception, the definition
                        // takes it over so the failure survives the removal on the next line.
                        if (optimizedFileProperties[existingThumbnailPropIndex].Exception != null)
                        {
                            thumbnailPropDef.Exception = optimizedFileProperties[existingThumbnailPropIndex].Exception;
                        }
                        optimizedFileProperties.RemoveAt(existingThumbnailPropIndex);
                    }

                    // A thumbnail entry is added only when there is an image or a carried
                    // exception. If the shell and file sources return nothing and there was no
                    // error, the thumbnail property is left out of the result.
                    if (thumbnailPropValue != null || thumbnailPropDef.Exception != null)
                    {
                        thumbnailPropDef.Value = thumbnailPropValue;
                        optimizedFileProperties.Add(thumbnailPropDef);
                    }
                }

                List<FileProperty> legacyFileProperties = FileInfoPropertyWrapper.GetProperties(file.FileName, this.FilePropertyConfiguration, m_filePropertyServiceBase.ProviderId);
                optimizedFileProperties.AddRange(legacyFileProperties);

                foreach (KnownPropertySetConfiguration propSet in this.FilePropertyConfiguration.KnownPropertySetConfigurations.Values)
                {
                    if (propSet != null && propSet.FilePropDefs != null)
                    {
                        IEnumerable<FilePropDef> standardPropDefs = propSet.FilePropDefs.Where(x => x != null && x.Classification == ClassificationEnum.Standard);
                        if (standardPropDefs != null && standardPropDefs.Any())
                        {
                            foreach (FilePropDef propDef in standardPropDefs)
                            {
                                // Standard definitions not yet present (same id, set id and data
                                // type) are added as definition-only entries. The client then sees
                                // every standard property of each known set, even when the file
                                // has no value for it.
                                if (!optimizedFileProperties.Any(prop => prop.PropId == propDef.Id && prop.PropSetId == propSet.PropSetId && prop.PropertyDataType == propDef.DataType))
                                {
                                    FilePropertyDefinitionResult filePropGetResult = this.FilePropertyConfiguration.GetFilePropertyDefinition(propDef.Id, propSet.PropSetId, propDef.DataType, m_filePropertyServiceBase.ProviderId);
                                    if (filePropGetResult.Success)
                                    {
                                        optimizedFileProperties.Add(filePropGetResult.FilePropertyDefinition);
                                    }
                                    else
                                    {
                                        // A failed definition lookup is handed to the shared
                                        // handler and the property is skipped, so one bad
                                        // definition does not stop the loop.
                                        FilePropertyUtilily.HandleFilePropertyDefinitionResultException(filePropGetResult.Exception, filePropGetResult.FilePropertyDefinition);
                                    }
                                }
                            }
                        }
                    }
                }
                return new GetFilePropertiesResult(optimizedFileProperties.ToArray(), optimizedProviderPropResults.ToArray(), getFilePropertiesResult.ProcessedStatus, getFilePropertiesResult.Exception);
            }
            catch (Exception ex)
            {
                Logging.LogError(ex.ToString());
                // The exception is rethrown after logging, so a failure here reaches the caller.
                // UpdateFileProperties instead turns failures into a NotProcessed result.
                throw; 
            }
        }

        /// <summary>
        /// Updates the properties of the given file.
        /// </summary>
        /// <param name="file">The file we want to update the properties for.</param>
        /// <param name="fileProperties">The updated property information.</param>
        /// <param name="properties">The properties of a file, which can carry additional information.</param>
        /// <returns>The updated file properties.</returns>
        public UpdateFilePropertiesResult UpdateFileProperties(SourceFile file, FilePropertyIn[] fileProperties, IDictionary<string, string> properties)
        {
            try
            {
                ProviderPropertyManagerInstance propertyManagerInstance = GetPropertyManagerInstance(properties);

                if (propertyManagerInstance.GetProperty("Operation.ExitProviderProcess").GetValueAsBool())
                {
                    Environment.Exit(1);
                }
                if (!SupportsUpdate)
                {
                    return new UpdateFilePropertiesResult(null, null, ProcessedStatus.NotProcessed, new NotSupportedException(Resource.UpdatePropertyNotSupported));
                }

                List<FileProperty> properiesToUpdate = new List<FileProperty>();
                List<FileProperty> customPropertiesToAdd = new List<FileProperty>();
                List<UpdatedFileProperty> updatedPropertiesResult = new List<UpdatedFileProperty>();
                List<ProviderPropertyResult> resultProviderPropertyList = new List<ProviderPropertyResult>();

                FileProperty filePropDef = default(FileProperty);
                Exception opException = null;
                List<Exception> exceptionList = new List<Exception>();

                foreach (FilePropertyIn prop in fileProperties)
                {
                    List<FileProperty> propList = null;
                    FilePropertyDefinitionResult filePropDefResult;

                    // A blank property set id marks a custom property. PropId then acts as the
                    // display name for the custom definition, and the entry is sent through the
                    // custom-property path instead of the regular update.
                    if (String.IsNullOrWhiteSpace(prop.PropSetId))
                    {
                        filePropDefResult = CreateCustomPropertyDefinition(prop.PropId, prop.PropertyDataType);
                        propList = customPropertiesToAdd;
                    }
                    else
                    {
                        filePropDefResult = GetFilePropertyDefinition(prop.PropId, prop.PropSetId, prop.PropertyDataType);
                        propList = properiesToUpdate;
                    }

                    // Entries whose definition cannot be resolved are reported as Failed with the
                    // given value and left out of both update calls.
                    if (!filePropDefResult.Success)
                    {
                        filePropDef = filePropDefResult.FilePropertyDefinition;
                        filePropDef.Value = prop.Value;
                        FilePropertyUtilily.HandleFilePropertyDefinitionResultException(filePropDefResult.Exception, filePropDef);
                        updatedPropertiesResult.Add(new UpdatedFileProperty(filePropDef, FileState.Failed, string.Empty, filePropDefResult.Exception));
                        continue;
                    }

                    AddPropertyToList(propList, filePropDefResult, prop);
                }

                // The regular update always runs, even with an empty array, so iamResult is never
                // null for the status comparison below.
                UpdateFilePropertiesResult iamResult = m_filePropertyServiceBase.UpdateFileProperties(file, properiesToUpdate.ToArray(), propertyManagerInstance);
                processOperationResult(properiesToUpdate, updatedPropertiesResult, resultProviderPropertyList, exceptionList, iamResult);

                // The custom call also always runs, even with an empty array, because its status
                // feeds the combined status. Its per-property results are merged only when custom
                // properties were actually queued.
                UpdateFilePropertiesResult customPropResult = CreateCustomFileProperties(file, customPropertiesToAdd.ToArray(), propertyManagerInstance);
                if (customPropertiesToAdd.Count > 0)
                {
                    processOperationResult(customPropertiesToAdd, updatedPropertiesResult, resultProviderPropertyList, exceptionList, customPropResult);
                }

                // A combined exception is built only when both calls failed. With a single failure
                // opException stays null, and the failure shows only through the Failed entries
                // and the status.
                if (exceptionList.Count == 2)
                {
                    string exceptionStrings = string.Empty;
                    foreach (Exception exception in exceptionList)
                    {
                        exceptionStrings = exceptionStrings + "**********   Exception   **********\n" + exception.ToString() + "\n\n";
                    }
                    opException = new Exception(exceptionStrings);
                }

                ProcessedStatus processedStatus;
                // Equal statuses are passed through. Any mismatch, for example Processed with
                // NotProcessed from an empty custom call, is reported as ProcessedWithErrors.
                if (iamResult.ProcessedStatus == customPropResult.ProcessedStatus)
                {
                    processedStatus = iamResult.ProcessedStatus;
                }
                else
                {
                    processedStatus = ProcessedStatus.ProcessedWithErrors;
                }

                return new UpdateFilePropertiesResult(updatedPropertiesResult.ToArray(), resultProviderPropertyList.ToArray(), processedStatus, opException);

            }
            catch (Exception ex)
            {
                Logging.LogError(ex.ToString());
                return new UpdateFilePropertiesResult(null, null, ProcessedStatus.NotProcessed, ex);
            }
        } // UpdateFileProperties

        private void processOperationResult(List<FileProperty> srcPropertiesList,
            List<UpdatedFileProperty> processedPropertiesList,
            List<ProviderPropertyResult> processedProvPropertiesResult,
            List<Exception> exceptionList,
            UpdateFilePropertiesResult result)
        {
            // On an exception every submitted property is marked Failed with that exception. Any
            // updated properties the result still carries are appended after those entries as
            // well.
            if (result.Exception != null)
            {
                // add to result that these points have been failed
                foreach (FileProperty srcProp in srcPropertiesList)
                {
                    processedPropertiesList.Add(new UpdatedFileProperty(srcProp, FileState.Failed, string.Empty, result.Exception));
                }
                exceptionList.Add(result.Exception);
            }

            if (result.UpdatedFileProperties != null)
            {
                processedPropertiesList.AddRange(result.UpdatedFileProperties);
                // Provider property results are only collected when updated properties are
                // present, so results sent without them are dropped.
                if (result.ProviderPropertyResults != null)
                {
                    processedProvPropertiesResult.AddRange(result.ProviderPropertyResults);
                }
            }
        }

        /// <summary>
        /// Adds a file property built from the property definition and the given value to the list.
        /// </summary>
        private void AddPropertyToList(List<FileProperty> propertiesList, FilePropertyDefinitionResult filePropDefResult, FilePropertyIn prop)
        {
            FileProperty fileProp = filePropDefResult.FilePropertyDefinition;
            // A new property is built from the definition's metadata with the caller's value. The
            // definition object returned by the configuration is not changed.
            propertiesList.Add(new FileProperty(fileProp.PropId,
                fileProp.PropSetId,
                fileProp.PropertyDataType,
                prop.Value,
                fileProp.Name,
                fileProp.DisplayName,
                fileProp.ReadWrite,
                fileProp.CanRemove,
                fileProp.CanCreateNew,
                fileProp.Classification,
                fileProp.GlobalKey,
                fileProp.Tag,
                fileProp.ProviderId,
                fileProp.IsDefined,
                fileProp.Exception));
        }

        /// <summary>
        /// Get the definition of a file property.
        /// </summary>
        /// <param name="propId">The file property id.</param>
        /// <param name="propSetId">The file property set id; it can be empty string but cannot be null.</param>
        /// <param name="dataType">The property data type.</param>
        /// <returns>The file property definitin only consisting of id, name, display name, data type, classification and flags indicating the modification abilities of the property.</returns>
        public FilePropertyDefinitionResult GetFilePropertyDefinition(string propId, string propSetId, DataTypeEnum dataType)
        {
            try
            {
                return this.FilePropertyConfiguration.GetFilePropertyDefinition(propId, propSetId, dataType, m_filePropertyServiceBase.ProviderId);
            }
            catch (Exception ex)
            {
                Logging.LogError(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Create a new property definition for adding a new property.
        /// </summary>
        /// <param name="displayName">The file property display name.</param>
        /// <param name="dataType">The property data type.</param>
        /// <returns>A new property definition containing the display name in addition to the property id and property set id which are childs of the provider specific custom property set id.</returns>
        public FilePropertyDefinitionResult CreateCustomPropertyDefinition(string displayName, DataTypeEnum dataType)
        {
            try
            {
                string customPropSupportError = null;
                // The checks run in order: custom properties must be supported, then the data type
                // must be allowed. Either failure returns a read-only, undefined Custom definition
                // with an empty set id and the matching resource message as the exception.
                if (!this.FilePropertyConfiguration.CustomProperty.Supported)
                {
                    customPropSupportError = Resource.CustomPropertyNotSupported;
                }
                else if (!this.FilePropertyConfiguration.CustomProperty.DataTypes.Contains(dataType))
                {
                    customPropSupportError = Resource.CustomPropertyDataTypeNotSupported;
                }
                else
                {
                    // Since the file property Id and  the file property set Id are still APS and/ or provider specific no
                    // additional property id and set id are needed and displayName is used twice.
                    return this.FilePropertyConfiguration.GetFilePropertyDefinition(displayName, this.FilePropertyConfiguration.CustomProperty.PropertySetId, dataType, m_filePropertyServiceBase.ProviderId);
                }

                return new FilePropertyDefinitionResult(new FileProperty(displayName, String.Empty, dataType, null, displayName, displayName, ReadWriteEnum.Read, false, false, ClassificationEnum.Custom,String.Empty, null, m_filePropertyServiceBase.ProviderId, false, null), false, new Exception(customPropSupportError));
            }
            catch (Exception ex)
            {
                Logging.LogError(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Create a new custom (Client Extension / AddIn Framework Provider) file property and add property values to a given file.
        /// </summary>
        /// <param name="file">The file. This parameter defines the target (single) file of the operation.</param>
        /// <param name="fileProperties">A list of property values and necessary information like to create other new file properties.</param>
        /// <param name="propertyManagerInstance">The provider property manager, which can carry additional information.</param>
        /// <returns>The updated file properties.</returns>
        public UpdateFilePropertiesResult CreateCustomFileProperties(SourceFile file, FileProperty[] fileProperties, ProviderPropertyManagerInstance propertyManagerInstance)
        {
            return m_filePropertyServiceBase.UpdateFileProperties(file, fileProperties, propertyManagerInstance);
        }

        /// <summary>
        /// Get the value of the thumbnail file property of a given file.
        /// </summary>
        /// <param name="fileName">The file for the property.</param>
        /// <returns>The thumbnail image converted to a byte array.</returns>
        public byte[] GetThumbnailPropertyValue(string fileName, ProviderPropertyManagerInstance propertyManagerInstance, List<ProviderPropertyResult> resultProps)
        {
            byte[] thumbnail = null;
            // With both sources disabled no thumbnail is attempted and null is returned.
            if (!FileThumbnailSourceCfg.Enabled && !WindowsShellThumbnailSourceCfg.Enabled)
            {
                return thumbnail;
            }

            string thumbnailSrcResult = string.Empty;

            // The OS shell is tried first. The file source is used only when the shell is disabled
            // or returned null, and the source label records whichever was tried last.
            if (WindowsShellThumbnailSourceCfg.Enabled)
            {
                short quality = WindowsShellThumbnailSourceCfg.OptimizedQuality;
                short maxSize = WindowsShellThumbnailSourceCfg.MaxSize;
                thumbnailSrcResult = "OS Shell";
                thumbnail = ThumbnailAndIconUtilities.GetThumbnailAsBytes(fileName, maxSize, quality);
            }

            if (thumbnail == null && FileThumbnailSourceCfg.Enabled) // try to get thumbnail from file if thumbnail is still not found
            {
                thumbnailSrcResult = "File";
                thumbnail = GetThumbnailPropertyValueFromFile(fileName);

                // An OptimizedQuality of zero or less keeps the file's thumbnail bytes unchanged.
                // A positive value rescales the image to MaxSize and re-encodes it at that
                // quality.
                if (thumbnail != null && FileThumbnailSourceCfg.OptimizedQuality > 0)
                {
                    using (Bitmap image = ThumbnailAndIconUtilities.ConvertBytesToThumbnailImage(thumbnail) as Bitmap)
                    {
                        short quality = FileThumbnailSourceCfg.OptimizedQuality;
                        short maxSize = FileThumbnailSourceCfg.MaxSize;
                        bool allowScaleUp = FileThumbnailSourceCfg.AllowScaleUp;

                        using (Image newImage = ThumbnailAndIconUtilities.ScaleImage(image, maxSize, allowScaleUp))
                        {
                            thumbnail = ThumbnailAndIconUtilities.ConvertBitmapToOptimizedBytes(newImage as Bitmap, quality);
                        }
                    }
                }
            }

            // The source label ("OS Shell" or "File") is reported only when a thumbnail was found
            // and the caller asked for the source check.
            if (thumbnail != null && propertyManagerInstance.GetProperty(ProviderPropertyNames.FilePropertyThumbnailSourceCheck).GetValueAsBool())
            {
                resultProps.Add(new ProviderPropertyResult(ProviderPropertyNames.FilePropertyThumbnailSourceResult, thumbnailSrcResult, false, TraceEventType.Information, string.Empty));
            }

            return thumbnail;
        }

        /// <summary>
        /// Get the value of the thumbnail file property of a given file.
        /// </summary>
        /// <param name="fileName">The file for the property.</param>
        /// <returns>The thumbnail image converted to a byte array.</returns>
        public byte[] GetThumbnailPropertyValueFromFile(string fileName)
        {

            // This always returns null, so the file source in GetThumbnailPropertyValue never
            // yields a thumbnail.
            return null;
        }
    }
}
