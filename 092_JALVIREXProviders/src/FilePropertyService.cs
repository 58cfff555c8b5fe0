/*
 * Reads and updates file properties for a single property provider, adding a thumbnail, file info
 * properties and configured property definitions on top of what the provider returns.
 * GetFileProperties asks the provider first, then replaces the provider's thumbnail entry with one
 * taken from the OS shell or the file itself, and fills in allowed properties of known property
 * sets that are still missing. UpdateFileProperties splits incoming properties by whether they
 * carry a property set id, sends the known and custom groups to the provider in two calls, and
 * merges the per-property records, exceptions and statuses. The property configuration and both
 * thumbnail source configurations are built from app settings only when first used. Initialize
 * stores the custom configuration returned by GetCustomConfiguration and, when block properties
 * are supported, builds the block filter manager from settings before reading its names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using Autodesk.Common.Exceptions;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts;
using JALVIREX.Common.Utils;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers
{
    /// <summary>
    /// Implementation of IFilePropertyService.
    /// </summary>
    public sealed class FilePropertyService : IFilePropertyService
    {
        private readonly IFileServiceCommon _fileServiceCommon;
        private readonly IFilePropertyProvider _propertyProvider;
        private readonly IAppSettings _appSettings;
        private readonly IFileOperationProviderTypesFactory _fileOperationProviderTypesFactory;
        private readonly IFilePropertyUtility _filePropertyUtility;
        /// <summary>
        /// Receives the block filter manager built in InitBlockConfigMgr through
        /// SetBlockFilterCfgMgr; block filter names are read from and written to the separately
        /// injected _blockFilterCfgMgr.
        /// </summary>
        private readonly IBlockFilterCfgMgrInitialization _blockFilterCfgMgrInitialization;
        private readonly IBlockFilterCfgMgr _blockFilterCfgMgr;
        private readonly IPathUtilities _pathUtilities;
        private readonly IProviderTypesFactory _providerTypesFactory;
        private readonly ISdkTypesFactory _sdkTypesFactory;
        private readonly IImageUtils _imageUtils;
        private readonly ILocalizedResources _resource;
        private readonly ILogging _logging;
        /// <summary>
        /// Both thumbnail source configurations are created from app settings on first access
        /// through the FileThumbnailSourceCfg and WindowsShellThumbnailSourceCfg properties, with
        /// non-thread-safe lazy initialization.
        /// </summary>
        private readonly Lazy<IFileThumbnailSourceCfg> _fileThumbnailSourceCfgLazy;
        private readonly Lazy<IWindowsShellThumbnailSourceCfg> _windowsShellThumbnailSourceCfgLazy;

        /// <summary>
        /// Null until Initialize runs. Initialize stores the caller's object, while
        /// UpdateCustomConfiguration replaces it with a new object built by the factory.
        /// </summary>
        private IFilePropertyServiceCustomConfiguration _customConfig;

        /// <summary>
        /// Every dependency is required, and the first null one raises ArgumentNullException. No
        /// configuration is read here; only lazy wrappers are created, so a missing or bad setting
        /// surfaces on first use rather than during construction.
        /// </summary>
        public FilePropertyService(IFileServiceCommon fileServiceCommon, IFilePropertyProvider propertyProvider,
                                   IAppSettings appSettings, IPathUtilities pathUtilities, IFilePropertyUtility filePropertyUtility,
                                   IBlockFilterCfgMgrInitialization blockFilterCfgMgrInitialization, IBlockFilterCfgMgr blockFilterCfgMgr,
                                   IFileOperationProviderTypesFactory fileOperationProviderTypesFactory, IProviderTypesFactory providerTypesFactory, ISdkTypesFactory sdkTypesFactory,
                                   IImageUtils imageUtils, ILocalizedResources resource, ILogging logging)
        {
            _fileServiceCommon = fileServiceCommon ?? throw new ArgumentNullException(nameof(fileServiceCommon));
            _propertyProvider = propertyProvider ?? throw new ArgumentNullException(nameof(propertyProvider));
            _appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));

            _pathUtilities = pathUtilities ?? throw new ArgumentNullException(nameof(pathUtilities));
            _filePropertyUtility = filePropertyUtility ?? throw new ArgumentNullException(nameof(filePropertyUtility));
            _blockFilterCfgMgrInitialization = blockFilterCfgMgrInitialization ?? throw new ArgumentNullException(nameof(blockFilterCfgMgrInitialization));
            _blockFilterCfgMgr = blockFilterCfgMgr ?? throw new ArgumentNullException(nameof(blockFilterCfgMgr));
            _fileOperationProviderTypesFactory = fileOperationProviderTypesFactory ?? throw new ArgumentNullException(nameof(fileOperationProviderTypesFactory));
            _providerTypesFactory = providerTypesFactory ?? throw new ArgumentNullException(nameof(providerTypesFactory));
            _sdkTypesFactory = sdkTypesFactory ?? throw new ArgumentNullException(nameof(sdkTypesFactory));
            _imageUtils = imageUtils ?? throw new ArgumentNullException(nameof(imageUtils));
            _resource = resource ?? throw new ArgumentNullException(nameof(resource));
            _logging = logging ?? throw new ArgumentNullException(nameof(logging));

            // FilePropertyConfiguration is non-null immediately, but CreateFilePropertyCfgMgr only
            // runs when one of its members is first used.
            FilePropertyConfiguration = new LazyFilePropertyCfgMgr(new Lazy<IFilePropertyCfgMgr>(CreateFilePropertyCfgMgr, false));

            _fileThumbnailSourceCfgLazy = new Lazy<IFileThumbnailSourceCfg>(CreateFileThumbnailSourceCfg, false);
            _windowsShellThumbnailSourceCfgLazy = new Lazy<IWindowsShellThumbnailSourceCfg>(CreateWindowsShellThumbnailSourceCfg, false);
        }

        /// <summary>
        /// When false, UpdateFileProperties returns a ProcessedWithErrors result carrying
        /// NotSupportedException without calling the provider.
        /// </summary>
        public bool SupportsUpdate => _propertyProvider.SupportsFilePropertiesUpdates;
        public IFilePropertyCfgMgr FilePropertyConfiguration { get; }
        public IFileThumbnailSourceCfg FileThumbnailSourceCfg => _fileThumbnailSourceCfgLazy.Value;
        public IWindowsShellThumbnailSourceCfg WindowsShellThumbnailSourceCfg => _windowsShellThumbnailSourceCfgLazy.Value;
        /// <summary>
        /// Gates the block setup in Initialize, UpdateCustomConfiguration and both block filter
        /// helpers.
        /// </summary>
        private bool SupportsBlockProperty => _propertyProvider.SupportsBlockProperty;

        public IFilePropertyServiceCustomConfiguration GetCustomConfiguration()
        {
            // Returns null before Initialize has been called.
            return _customConfig;
        }

        public IGetFilePropertiesResult GetFileProperties(ISourceFile file, IDictionary<string, string> properties)
        {
            // Exceptions thrown inside are logged and rethrown unchanged. Failures the provider
            // reports in its result are returned instead of thrown.
            return TryLogExceptionAndRethrow(() =>
            {
                // Use custom implementation of IProviderPropertyManager to sort out GetFileProperties(IEnumerable<string>) use cases. 
                IProviderPropertyManager propertyManager = _fileServiceCommon.CreateProviderPropertyManager(properties);

                // exit if provider is RootDirProvider    
                propertyManager.ExitIfAppropriate();

                // The provider receives the lazy configuration, so this may be the call that loads
                // the configuration file.
                IGetFilePropertiesResult getFilePropertiesResult = _propertyProvider.GetFileProperties(
                    file, propertyManager, FilePropertyConfiguration);

                // The results are copied into mutable lists so the thumbnail entry can be swapped
                // and extra properties appended. Null collections become empty lists.
                List<IFileProperty> fileProperties = getFilePropertiesResult.FileProperties?.ToList() ?? new List<IFileProperty>();
                List<IProviderPropertyResult> operationResultProperties = getFilePropertiesResult.ResultProperties?.ToList() ?? new List<IProviderPropertyResult>();

                // Results are discarded only when there is an exception and the status is not
                // Processed. A Processed result that carries an exception keeps its properties,
                // and the exception is passed through in the final result.
                if (getFilePropertiesResult.Exception != null &&
                    getFilePropertiesResult.ProcessedStatus != ProcessedStatus.Processed)
                {
                    // Empty collections are returned here, not the partial lists the provider
                    // produced.
                    return _fileOperationProviderTypesFactory.CreateGetFilePropertiesResult(Array.Empty<IFileProperty>(), Array.Empty<IProviderPropertyResult>(),
                        getFilePropertiesResult.ProcessedStatus, getFilePropertiesResult.Exception);
                }

                // handle thumbnail property
                IFilePropertyDefinitionResult thumbnailPropDefResult = FilePropertyConfiguration.GetFilePropertyDefinition(
                    "17", "{F29F85E0-4FF9-1068-AB91-08002B27B3D9}", DataTypeEnum.String, _propertyProvider.ProviderId);
                // The definition is read before Success is checked but is only used when Success
                // is true.
                IFileProperty thumbnailPropDef = thumbnailPropDefResult.FilePropertyDefinition;

                // Note that the service that this wraps supports properties where ReadWrite is not ReadWriteEnum.Read and IsDefined is true
                // However, it also makes sense to check if it is read and writable here.
                if (thumbnailPropDefResult.Success && thumbnailPropDef.IsDefined &&
                    thumbnailPropDef.ReadWrite != ReadWriteEnum.Read)
                {
                    // The thumbnail is fetched before the provider's entry is removed. The call
                    // may append a source-report entry to operationResultProperties.
                    byte[] thumbnailPropValue = GetThumbnailPropertyValue(file.FileName, propertyManager, operationResultProperties);

                    // attempt to remove the current Thumbnail property
                    DataTypeEnum thumbnailPropDefDataType = thumbnailPropDef.PropertyDataType;
                    // The match uses id, set id and data type, and only the first match is
                    // removed. Inside this branch the provider's own thumbnail value is always
                    // dropped; only its exception is carried over to the definition object.
                    int thumbPropIndex = fileProperties.FindIndex(
                        prop => prop.PropId == thumbnailPropDef.PropId
                             && prop.PropSetId == thumbnailPropDef.PropSetId
                             && prop.PropertyDataType == thumbnailPropDefDataType);

                    if (thumbPropIndex >= 0)
                    {
                        if (fileProperties[thumbPropIndex].Exception != null)
                        {
                            thumbnailPropDef.Exception = fileProperties[thumbPropIndex].Exception;
                        }

                        fileProperties.RemoveAt(thumbPropIndex);
                    }

                    // If there is neither a new value nor a carried exception, the thumbnail
                    // property is left out entirely. If the provider entry had an exception and no
                    // thumbnail was found, the property is added with a null value and that
                    // exception.
                    if (thumbnailPropValue != null || thumbnailPropDef.Exception != null)
                    {
                        // The value is written onto the definition object that the configuration
                        // returned.
                        thumbnailPropDef.Value = thumbnailPropValue;
                        fileProperties.Add(thumbnailPropDef);
                    }
                }

                // Add File Base on File Extension
                List<IFileProperty> fileInfoProperties = FileInfoPropertyWrapper.GetProperties(file.FileName, FilePropertyConfiguration, _propertyProvider.ProviderId);
                // File info properties are appended after the thumbnail handling, with no
                // duplicate check against the provider's properties.
                fileProperties.AddRange(fileInfoProperties);

                // For each known property set, allowed properties not already in the list are
                // added as bare definitions. The duplicate check runs against the growing list, so
                // an id, set id and data type listed twice is added only once.
                foreach (IKnownPropertySetConfiguration propSet in FilePropertyConfiguration.KnownPropertySetConfigurations.Values)
                {
                    IKnownPropertySetConfiguration? knownPropSet = propSet;
                    if (knownPropSet != null)
                    {
                        // The null-conditional makes null entries yield a null classification, so
                        // they do not pass this filter.
                        IEnumerable<IFilePropDef>? allowedFilePropertyPotentials = knownPropSet.FilePropDefs?.Where(x => x?.Classification == ClassificationEnum.AllowedFileProperties);
                        if (allowedFilePropertyPotentials != null && allowedFilePropertyPotentials.Any())
                        {
                            foreach (IFilePropDef propDef in allowedFilePropertyPotentials)
                            {
                                // The allowedFilePropertyPotentials collection should all be IFilePropDef instances, none should be null
                                ExceptionUtils.GetNonNullOrThrow(propDef, nameof(propDef), nameof(GetFileProperties));

                                // Ignore this file property configuration if the property was already in the list of file properties.
                                DataTypeEnum propDefDataType = propDef.DataType;
                                // The set id compared is the property set's own PropSetId, not a
                                // value taken from the property definition.
                                if (!fileProperties.Any(
                                    prop => prop.PropId == propDef.Id &&
                                            prop.PropSetId == propSet.PropSetId &&
                                            prop.PropertyDataType == propDefDataType))
                                {
                                    IFilePropertyDefinitionResult definitionResult = FilePropertyConfiguration.GetFilePropertyDefinition(
                                        propDef.Id, propSet.PropSetId, propDefDataType, _propertyProvider.ProviderId);

                                    IFileProperty fileProperty = definitionResult.FilePropertyDefinition;
                                    // A failed definition is not added; its exception is handed to
                                    // the utility along with the property.
                                    if (definitionResult.Success)
                                    {
                                        fileProperties.Add(fileProperty);
                                    }
                                    else
                                    {
                                        // Definition not applicable.  Do not add to the results.
                                        _filePropertyUtility.HandleFilePropertyDefinitionResultException(fileProperty.Exception, fileProperty);
                                    }
                                }
                            }
                        }
                    }
                }

                // The provider's status and exception are returned as is, even though properties
                // were added here.
                return _fileOperationProviderTypesFactory.CreateGetFilePropertiesResult(fileProperties, operationResultProperties,
                    getFilePropertiesResult.ProcessedStatus, getFilePropertiesResult.Exception);
            });
        }

        public IFilePropertyDefinitionResult GetFilePropertyDefinition(string propId, string propSetId, DataTypeEnum dataType)
        {
            // Adds the provider id to the lookup; exceptions are logged and rethrown.
            return TryLogExceptionAndRethrow(() =>
            {
                return FilePropertyConfiguration.GetFilePropertyDefinition(propId, propSetId, dataType, _propertyProvider.ProviderId);
            });
        }

        public void Initialize(IFilePropertyServiceCustomConfiguration customConfig)
        {
            // The configuration is stored even when it is null or block properties are
            // unsupported; block setup only runs when both conditions hold.
            _customConfig = customConfig;

            if (_customConfig != null && SupportsBlockProperty)
            {
                // The manager has to be built and handed over before its names are read on the
                // next line.
                InitBlockConfigMgr();

                List<string> blockFilterConfigNames = GetBlockFilterConfiguration().ToList();

                // SupportsBlockProperty is always true here because of the guard above. The result
                // is written onto the caller's configuration object.
                _customConfig.BlockPropertyConfiguration = _fileOperationProviderTypesFactory.CreateBlockPropertyCfg(
                    SupportsBlockProperty, blockFilterConfigNames);
            }
        }

        private IReadOnlyCollection<string> GetBlockFilterConfiguration()
        {
            // Returns an empty collection instead of querying the manager when block properties
            // are unsupported.
            if (!SupportsBlockProperty)
            {
                return Array.Empty<string>();
            }

            return _blockFilterCfgMgr.GetBlockConfigNames;
        }

        private void UpdateBlockFilterConfiguration(IEnumerable<string> blockCfgNames)
        {
            // Silently does nothing when block properties are unsupported.
            if (!SupportsBlockProperty)
            {
                return;
            }

            _blockFilterCfgMgr.Update(blockCfgNames);
        }

        private void InitBlockConfigMgr()
        {
            // Without a custom configuration there is no base path, so nothing is built.
            if (_customConfig == null)
            {
                return;
            }

            // Set file property file name is a location where add-in stores custom property files.
            string blockFilterConfigurationFileName = _appSettings.GetOptionalAppSettingValue("FilePropertyService.BlockFilterConfigurationFileLocation");
            // A missing or whitespace setting throws ArgumentException with a localized message;
            // the same happens for a missing custom configuration path below.
            if (string.IsNullOrWhiteSpace(blockFilterConfigurationFileName))
            {
                throw new ArgumentException(_resource.ConfigFileNameNotSupplied, "configFileName");
            }

            // Provider custom configuration file path should always be set up.
            if (string.IsNullOrWhiteSpace(_customConfig.ProviderCustomConfigurationFilePath))
            {
                throw new ArgumentException(_resource.ConfigFileLocationNotSetUp, "ProviderCustomConfigurationFilePath");
            }

            // Block filter configuration file might be located in provider custom configuration file location.
            // This location might not be specified via App.config for add-ins.
            string cfgFilePath = _customConfig.ProviderCustomConfigurationFilePath.GetAbsolutePath(blockFilterConfigurationFileName);

            IBlockFilterCfgMgr blockFilterCfgMgr = _providerTypesFactory.CreateBlockFilterCfgMgr(cfgFilePath);

            // The new manager goes to the initialization interface; the _blockFilterCfgMgr field
            // itself is not reassigned here.
            _blockFilterCfgMgrInitialization.SetBlockFilterCfgMgr(blockFilterCfgMgr);
        }

        public void UpdateCustomConfiguration(IFilePropertyServiceCustomConfiguration customConfig)
        {
            // Ignored when block properties are unsupported or the argument is null. Unlike
            // Initialize, this does not rebuild the block filter manager; it only pushes new
            // names.
            if (!SupportsBlockProperty || customConfig == null)
            {
                return;
            }

            // A new configuration object is built from the argument's path and block configuration
            // instead of storing the argument itself.
            _customConfig = _fileOperationProviderTypesFactory.CreateFilePropertyServiceCustomConfiguration(
                customConfig.ProviderCustomConfigurationFilePath, customConfig.BlockPropertyConfiguration);
            UpdateBlockFilterConfiguration(_customConfig.BlockPropertyConfiguration.BlockFilterNames);
        }

        /// <summary>
        /// Updates the file properties.
        /// </summary>
        /// <remarks>
        /// Properties with a property set id are processed as known file properties; properties without one
        /// are processed as custom file properties. The results of both are aggregated.
        /// </remarks>
        public IUpdateFilePropertiesResult UpdateFileProperties(ISourceFile file, IEnumerable<IFilePropertyIn> fileProperties, IDictionary<string, string> properties)
        {
            // Unlike the other public operations, every exception here is logged and returned as a
            // ProcessedWithErrors result with null collections; nothing is thrown.
            try
            {
                IProviderPropertyManager propertyManager = _fileServiceCommon.CreateProviderPropertyManager(properties);

                // exit if provider is RootDirProvider                 
                propertyManager.ExitIfAppropriate();

                // Checked after ExitIfAppropriate, so that exit takes precedence over the
                // unsupported result.
                if (!SupportsUpdate)
                {
                    return _fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(null, null,
                        ProcessedStatus.ProcessedWithErrors, new NotSupportedException(_resource.UpdatePropertyNotSupported));
                }

                // info about file properties to update
                List<IFileProperty> knownFilePropertiesToUpdate = new List<IFileProperty>();
                List<IFileProperty> customFilePropertiesToUpdate = new List<IFileProperty>();

                // Results
                List<IUpdatedFileProperty> processedFileProperties = new List<IUpdatedFileProperty>();
                List<IProviderPropertyResult> processedProviderPropertyResults = new List<IProviderPropertyResult>();
                Exception operationsException = null;
                List<Exception> exceptionList = new List<Exception>();

                // process file properties supplied with this call, set up file properties to update
                foreach (IFilePropertyIn prop in fileProperties)
                {
                    // Each input property is routed to either the known list or the custom list.
                    List<IFileProperty> listToAddProperty = null;
                    IFilePropertyDefinitionResult filePropDefResult;

                    // A null, empty or whitespace set id means a custom property, and PropId is
                    // then used as its display name.
                    if (string.IsNullOrWhiteSpace(prop.PropSetId))
                    {
                        // if PropSetId is empty, assume this is a custom property
                        filePropDefResult = CreateCustomPropertyDefinition(prop.PropId, prop.PropertyDataType);
                        // The custom definition is looked up in the custom property set, or a
                        // failed placeholder is returned.
                        listToAddProperty = customFilePropertiesToUpdate;
                    }
                    else
                    {
                        // grab the FileProperty definition
                        filePropDefResult = GetFilePropertyDefinition(prop.PropId, prop.PropSetId, prop.PropertyDataType);
                        // This goes through the public lookup, which logs and rethrows; the outer
                        // catch turns such a throw into a failed result.
                        listToAddProperty = knownFilePropertiesToUpdate;
                    }

                    // if could not create property, add exception to the list of errors
                    if (!filePropDefResult.Success)
                    {
                        // A failed definition produces a Failed record at once and is never sent
                        // to the provider; the loop continues with the remaining properties.
                        IFileProperty processedProperty = filePropDefResult.FilePropertyDefinition;
                        // The attempted value is set on the definition object so the failure
                        // record shows what the caller tried to write.
                        processedProperty.Value = prop.Value;
                        _filePropertyUtility.HandleFilePropertyDefinitionResultException(filePropDefResult.Exception, processedProperty);

                        IUpdatedFileProperty resultProperty = _fileOperationProviderTypesFactory.CreateUpdatedFileProperty(
                            processedProperty, FileState.Failed, string.Empty, filePropDefResult.Exception);
                        processedFileProperties.Add(resultProperty);

                        continue;
                    }

                    // add property to the list to be processed
                    AddPropertyToList(listToAddProperty, filePropDefResult, prop);
                }

                // Process known file properties
                IUpdateFilePropertiesResult updateKnownFilePropertiesResult = _propertyProvider.UpdateFileProperties(
                    file, knownFilePropertiesToUpdate, propertyManager, FilePropertyConfiguration);

                // add processed properties, provider results, and exceptions to the aggregated results
                ProcessOperationResult(knownFilePropertiesToUpdate, processedFileProperties, processedProviderPropertyResults, exceptionList,
                    updateKnownFilePropertiesResult);

                // process custom file properties
                IUpdateFilePropertiesResult updateCustomFilePropertiesResult = CreateCustomFileProperties(file, customFilePropertiesToUpdate, propertyManager);
                if (customFilePropertiesToUpdate.Count > 0)
                {
                    // add processed properties, provider results, and exceptions to the aggregated results
                    ProcessOperationResult(customFilePropertiesToUpdate, processedFileProperties, processedProviderPropertyResults, exceptionList,
                        updateCustomFilePropertiesResult);
                }

                // Each group adds at most one exception, so a combined exception is built only
                // when both groups failed. With a single failure, operationsException stays null
                // and the exception appears only on that group's Failed records.
                if (exceptionList.Count == 2)
                {
                    //the success of the entire operation will be dependent 
                    //on the processed status of the known file properties

                    StringBuilder sb = new StringBuilder();
                    foreach (Exception e in exceptionList)
                    {
                        // Each block holds a banner and the exception's full ToString, including
                        // its stack trace.
                        sb.Append($"**********   Exception   **********\n {e}\n\n");
                    }

                    // Didn't want a custom exception.
                    operationsException = new Exception(sb.ToString());
                }

                // Matching statuses are passed through, and any mismatch becomes
                // ProcessedWithErrors. For example, known Processed with an empty custom group
                // returning Processed gives Processed, while known Processed with custom
                // ProcessedWithErrors gives ProcessedWithErrors.
                ProcessedStatus status = (updateKnownFilePropertiesResult.ProcessedStatus == updateCustomFilePropertiesResult.ProcessedStatus)
                    ? updateKnownFilePropertiesResult.ProcessedStatus
                    : ProcessedStatus.ProcessedWithErrors;

                return _fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(
                    processedFileProperties, processedProviderPropertyResults, status, operationsException);
            }
            catch (Exception ex)
            {
                // The exception is logged and also returned in the result.
                _logging.LogError(ex.ToString());
                return _fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(
                    null, null, ProcessedStatus.ProcessedWithErrors, ex);
            }
        }

        public IFilePropertyDefinitionResult CreateCustomPropertyDefinition(string displayName, DataTypeEnum dataType)
        {
            // Lookup errors are logged and rethrown. The custom-property checks below return a
            // failed result instead of throwing.
            return TryLogExceptionAndRethrow(() =>
            {
                string providerId = _propertyProvider.ProviderId;

                string filePropDefError;
                // The checks run in order: custom properties must be supported, then the data type
                // must be listed. A null data type list throws InvalidOperationException.
                if (!FilePropertyConfiguration.CustomProperty.Supported)
                {
                    filePropDefError = _resource.CustomPropertyNotSupported;
                }
                else if (!(FilePropertyConfiguration.CustomProperty.DataTypes?.Contains(dataType) ?? throw new InvalidOperationException("DataTypes unexpectedly null")))
                {
                    filePropDefError = _resource.CustomPropertyDataTypeNotSupported;
                }
                else
                {
                    // The display name serves as the property id within the configured custom
                    // property set.
                    return FilePropertyConfiguration.GetFilePropertyDefinition(
                        displayName, FilePropertyConfiguration.CustomProperty.PropertySetId, dataType, providerId); //may throw an exception, same as with known file property
                }

                // The placeholder uses the display name as id, name and display name, with an
                // empty set id. This lets failure records still identify the property and gives
                // callers an object they can set a value on.
                IFileProperty fileProperty = _fileOperationProviderTypesFactory.CreateFileProperty(
                    displayName, string.Empty, dataType, null, displayName, displayName, ReadWriteEnum.ReadAndWrite, false,
                    false, ClassificationEnum.MiscellaneousFileProperties, string.Empty, null, providerId,
                    false, null);

                // Success is false, and the exception carries the localized reason.
                return _fileOperationProviderTypesFactory.CreateFilePropertyDefinitionResult(
                    fileProperty, false, new Exception(filePropDefError));
            });
        }

        public void SetProperties(IEnumerable<IProviderProperty> properties, IEnumerable<string> values)
        {
            // Delegated unchanged to the common file service.
            _fileServiceCommon.SetProperties(properties, values);
        }

        public void UpdateProperties(IEnumerable<IProviderProperty> properties, IEnumerable<string> values)
        {
            // Delegated unchanged to the common file service.
            _fileServiceCommon.UpdateProperties(properties, values);
        }

        /// <summary>
        /// Runs on the first use of any member of FilePropertyConfiguration. The configuration
        /// setting must be present, and the path from it is resolved against this assembly's
        /// directory.
        /// </summary>
        private IFilePropertyCfgMgr CreateFilePropertyCfgMgr()
        {
            // Set file property file name is a location where add-in stores custom property configuration files.
            string configFileNameSettingValue =
                GetAppSettingValue("FilePropertyService.ConfigurationFileLocation").GetNonNullOrThrowExceptForWhenRunningTests("configFileNameSettingValue");

            // As the paths here don't come from the calling process, the path from the configuration is resolved
            // against the location of this assembly.  Do not attempt to use AppDomain.CurrentDomain.BaseDirectory,
            // as it is only appropriate if the host assembly exists in that location.
            Assembly thisExecutingAssembly = Assembly.GetExecutingAssembly();
            string thisAssemblyDirectory = _pathUtilities.GetAssemblyDirectory(thisExecutingAssembly);

            string cfgFilePath = _pathUtilities.GetAbsolutePath(thisAssemblyDirectory, configFileNameSettingValue);
            // The provider supplies the resource manager that the configuration manager receives
            // along with the file path.
            ResourceManager resourceManager = _propertyProvider.GetCustomDisplayNameManager();
            IFilePropertyCfgMgr filePropertyCfgMgr = _sdkTypesFactory.CreateFilePropertyCfgMgr(cfgFilePath, resourceManager);

            return filePropertyCfgMgr;
        }

        private IFileThumbnailSourceCfg CreateFileThumbnailSourceCfg()
        {
            // Raw setting strings, possibly null, are passed to the factory. Any failure is logged
            // and rethrown, and because the lazy wrapper does not use thread-safe initialization,
            // it caches that exception and rethrows it on later accesses.
            return TryLogExceptionAndRethrow(() =>
            {
                string? filePropertyThumbnailSourceFileEnabled = GetAppSettingValue("FilePropertyService.FileThumbnailSource.Enabled");
                string? filePropertyThumbnailSourceFileOptimizedQuality = GetAppSettingValue("FilePropertyService.FileThumbnailSource.OptimizedQuality");
                string? filePropertyThumbnailSourceFileMaxSize = GetAppSettingValue("FilePropertyService.FileThumbnailSource.MaxSize");
                string? filePropertyThumbnailSourceFileAllowScaleUp = GetAppSettingValue("FilePropertyService.FileThumbnailSource.AllowScaleUp");

                IFileThumbnailSourceCfg fileThumbnailSourceCfg = _providerTypesFactory.CreateFileThumbnailSourceCfg(
                    filePropertyThumbnailSourceFileEnabled, filePropertyThumbnailSourceFileOptimizedQuality,
                    filePropertyThumbnailSourceFileMaxSize, filePropertyThumbnailSourceFileAllowScaleUp);

                return fileThumbnailSourceCfg;
            });
        }

        private IWindowsShellThumbnailSourceCfg CreateWindowsShellThumbnailSourceCfg()
        {
            // Same pattern as the file source configuration but without the scale-up setting. This
            // configuration is checked first when fetching thumbnails.
            return TryLogExceptionAndRethrow(() =>
            {
                string? filePropertyThumbnailSourceWindowsShellEnabled = GetAppSettingValue("FilePropertyService.WindowsShellThumbnailSource.Enabled");
                string? filePropertyThumbnailSourceWindowsShellOptimizedQuality = GetAppSettingValue("FilePropertyService.WindowsShellThumbnailSource.OptimizedQuality");
                string? filePropertyThumbnailSourceWindowsShellMaxSize = GetAppSettingValue("FilePropertyService.WindowsShellThumbnailSource.MaxSize");

                IWindowsShellThumbnailSourceCfg windowsShellThumbnailSourceCfg = _providerTypesFactory.CreateWindowsShellThumbnailSourceCfg(
                    filePropertyThumbnailSourceWindowsShellEnabled, filePropertyThumbnailSourceWindowsShellOptimizedQuality,
                    filePropertyThumbnailSourceWindowsShellMaxSize);

                return windowsShellThumbnailSourceCfg;
            });
        }

        /// <summary>
        /// Populate the Thumbnail Property
        /// </summary>
        public byte[] GetThumbnailPropertyValue(string fileName,
                                                            IProviderPropertyManager propertyManager, List<IProviderPropertyResult> resultProps)
        {
            byte[] thumbnailInByteArray = null;

            // check if it is OK to retrieve thumbnails from sources
            if (!FileThumbnailSourceCfg.Enabled && !WindowsShellThumbnailSourceCfg.Enabled)
            {
                return thumbnailInByteArray;
            }

            IProviderPropertyResult resultProp;
            // Records the last source tried, which is what gets reported.
            string providerResultValue = string.Empty;

            if (WindowsShellThumbnailSourceCfg.Enabled)
            {
                short qualityToUse = WindowsShellThumbnailSourceCfg.OptimizedQuality;
                short maxSizeToUse = WindowsShellThumbnailSourceCfg.MaxSize;
                providerResultValue = "OS Shell";
                // The shell call itself receives the max size and quality.
                thumbnailInByteArray = _imageUtils.GetThumbnailAsBytes(fileName, maxSizeToUse, qualityToUse);
            }

            // if the system didn't save thumbnail data - CHECK THE FILE
            if (thumbnailInByteArray == null && FileThumbnailSourceCfg.Enabled)
            {
                // If the image is not valid in some way, or the size could not be determined, the thumbnail is not crafted.
                providerResultValue = "File";
                thumbnailInByteArray = _propertyProvider.GetThumbnailPropertyValueFromFile(fileName);

                // Optimize from file - if we are optimizing and image is valid
                short qualityToUse = FileThumbnailSourceCfg.OptimizedQuality;
                // File bytes are optimized only when quality is above zero; a quality of 0 returns
                // the raw bytes from the provider.
                if (thumbnailInByteArray != null && qualityToUse > 0)
                {
                    short maxSizeToUse = FileThumbnailSourceCfg.MaxSize;
                    bool allowScaleUpToUse = FileThumbnailSourceCfg.AllowScaleUp;
                    thumbnailInByteArray = _imageUtils.ScaleAndOptimize(thumbnailInByteArray, maxSizeToUse, allowScaleUpToUse, qualityToUse);
                }
            }

            // A source entry is reported only when bytes were obtained and the request property is
            // true. That property must exist, otherwise GetNonNullOrThrow throws.
            if (thumbnailInByteArray != null)
            {
                // Get data to see if they want the result back
                IProviderPropertyValue thumbnailSourceCheckProperty = propertyManager.GetProperty(ProviderPropertyNames.FilePropertyThumbnailSourceCheck);
                ExceptionUtils.GetNonNullOrThrow(thumbnailSourceCheckProperty, nameof(thumbnailSourceCheckProperty), nameof(GetThumbnailPropertyValue));
                if (thumbnailSourceCheckProperty.GetValueAsBool())
                {
                    resultProp = _fileOperationProviderTypesFactory.CreateProviderPropertyResult(ProviderPropertyNames.FilePropertyThumbnailSourceResult,
                                            providerResultValue, false, TraceEventType.Information, string.Empty);
                    // The entry goes into the caller's list, which is the result property list of
                    // GetFileProperties.
                    resultProps.Add(resultProp);
                }
            }

            return thumbnailInByteArray;
        }

        public IUpdateFilePropertiesResult CreateCustomFileProperties(ISourceFile file, IEnumerable<IFileProperty> fileProperties, IProviderPropertyManager propertyManager)
        {
            // Sends the custom group through the same provider method used for known properties.
            return _propertyProvider.UpdateFileProperties(file, fileProperties, propertyManager, FilePropertyConfiguration);
        }

        private void ProcessOperationResult(List<IFileProperty> srcPropertiesList, List<IUpdatedFileProperty> processedPropertiesList,
                                            List<IProviderPropertyResult> processedProvPropertiesResult, List<Exception> exceptionList,
                                            IUpdateFilePropertiesResult result)
        {
            // On a group exception, every source property gets a Failed record carrying that
            // exception, and the exception is collected once.
            if (result.Exception != null)
            {
                foreach (IFileProperty prop in srcPropertiesList)
                {
                    IUpdatedFileProperty processedProperty = _fileOperationProviderTypesFactory.CreateUpdatedFileProperty(
                        prop, FileState.Failed, string.Empty, result.Exception);
                    processedPropertiesList.Add(processedProperty);
                }

                exceptionList.Add(result.Exception);
            }

            // Returned updated properties are still appended, so a property can appear both as
            // Failed and as returned. Provider results are merged only when updated properties are
            // present.
            if (result.UpdatedFileProperties != null)
            {
                processedPropertiesList.AddRange(result.UpdatedFileProperties);

                if (result.ProviderPropertyResults != null)
                {
                    processedProvPropertiesResult.AddRange(result.ProviderPropertyResults);
                }
            }
        }

        private void AddPropertyToList(List<IFileProperty> propertiesList, IFilePropertyDefinitionResult filePropDefResult, IFilePropertyIn prop)
        {
            IFileProperty filePropertyDef = filePropDefResult.FilePropertyDefinition;
            // Every field is copied from the definition except Value, which comes from the
            // caller's input.
            IFileProperty newFileProperty = _fileOperationProviderTypesFactory.CreateFileProperty(
                filePropertyDef.PropId, filePropertyDef.PropSetId, filePropertyDef.PropertyDataType, prop.Value,
                filePropertyDef.Name, filePropertyDef.DisplayName, filePropertyDef.ReadWrite,
                filePropertyDef.CanRemove, filePropertyDef.CanCreateNew, filePropertyDef.Classification,
                filePropertyDef.GlobalKey, filePropertyDef.Tag, filePropertyDef.ProviderId, filePropertyDef.IsDefined,
                filePropertyDef.Exception);
            propertiesList.Add(newFileProperty);
        }

        private string? GetAppSettingValue(string key)
        {
            // Returns null when the setting is absent.
            return _appSettings.GetOptionalAppSettingValue(key);
        }

        private T TryLogExceptionAndRethrow<T>(Func<T> func)
        {
            try
            {
                // The bare throw below keeps the original stack trace after the error is logged.
                return func.Invoke();
            }
            catch (Exception ex)
            {
                _logging.LogError(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Allows code that references IFilePropertyCfgMgr to avoid creating the instance until a method is called.
        /// This is useful when the CreateFilePropertyCfgMgr might cause errors if it were always called during construction
        /// of this type.  Also, as most operations won't require FilePropertyConfiguration, not creating the instance
        /// will improve performance.
        /// </summary>
        private sealed class LazyFilePropertyCfgMgr : IFilePropertyCfgMgr
        {
            private readonly Lazy<IFilePropertyCfgMgr> lazyFilePropertyCfgMgr;

            public LazyFilePropertyCfgMgr(Lazy<IFilePropertyCfgMgr> lazyFilePropertyCfgMgr)
            {
                this.lazyFilePropertyCfgMgr = lazyFilePropertyCfgMgr ?? throw new ArgumentNullException(nameof(lazyFilePropertyCfgMgr));
            }

            /// <summary>
            /// Every member goes through Value, so whichever member is used first builds the real
            /// manager, and later calls reuse it.
            /// </summary>
            private IFilePropertyCfgMgr FilePropertyCfgMgr => lazyFilePropertyCfgMgr.Value;

            public ICustomPropertyCfg CustomProperty => FilePropertyCfgMgr.CustomProperty;

            public IReadOnlyDictionary<string, IKnownPropertySetConfiguration> KnownPropertySetConfigurations => FilePropertyCfgMgr.KnownPropertySetConfigurations;

            public IUnknownPropertySetConfiguration UnknownPropertySetConfiguration => FilePropertyCfgMgr.UnknownPropertySetConfiguration;
            
            public IFilePropertyDefinitionResult GetFilePropertyDefinition(string propId, string propSetId, DataTypeEnum dataType, string providerId = "")
            {
                // Forwards the provider id, including the empty default, unchanged.
                return FilePropertyCfgMgr.GetFilePropertyDefinition(propId, propSetId, dataType, providerId);
            }
        }
    }
}
