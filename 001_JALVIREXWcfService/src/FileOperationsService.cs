using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Linq;
using JALVIREX.Service.Contracts;
using JALVIREX.Core.Extensions.Services;
using DataTypeEnum = JALVIREX.AddIns.Contracts.DataTypeEnum;

namespace JALVIREX.WcfService
{
    /// <summary>
    /// One instance serves every client, and calls may run at the same time, so the four service
    /// fields below are shared across concurrent requests. Anything added to this class must
    /// tolerate parallel callers. Faults are built by GlobalErrorHandler, which is attached through
    /// the attribute that follows.
    /// </summary>
    [ServiceBehavior(AddressFilterMode = AddressFilterMode.Exact, AutomaticSessionShutdown = true, ConcurrencyMode = ConcurrencyMode.Multiple,
        ConfigurationName = "FileOperationsService", EnsureOrderedDispatch = false, IgnoreExtensionDataObject = false, IncludeExceptionDetailInFaults = true,
        InstanceContextMode = InstanceContextMode.Single, MaxItemsInObjectGraph = int.MaxValue, Name = Name, Namespace = Namespace, ValidateMustUnderstand = true)]
    [GlobalErrorBehavior(typeof(GlobalErrorHandler))]
    public class FileOperationsService : IFileOperationsService, IFileOperationsReferenceService, IFileOperationsPropertyService,
                                                                            IFileOperationsConfigurationService, IFileOperationsFrameworkService
    {
        /// <summary>
        /// Name and Namespace are referenced by the ServiceBehavior attribute above, so they must
        /// stay compile-time constants.
        /// </summary>
        internal const string Name = "FileOperationsService";
        internal const string Namespace = "http://schemas.autodesk.com/ws/2014/02/11/JALVIREX"; // this would be the namespace used in wsdl

        /// <summary>
        /// c-tor
        /// </summary>
        public FileOperationsService()
        {
            // The sub-services are created once here. Because of the single-instance mode, they
            // live as long as the host does.
            m_FileReferencesService = new FileReferencesService();
            m_FilePropertiesService = new FilePropertiesService();
            m_ConfigurationService = new ConfigurationService();
            m_JalvirexFrameworkService= new JalvirexFrameworkService();
        }

        /// <summary>
        /// This method will update references for the passed in file name and properties.
        /// </summary>
        /// <param name="file">Path to given file</param>
        /// <param name="referencesToBeUpdated">references to be updated for the given file</param>
        /// <param name="properties">properties of the file</param>
        /// <returns>UpdateReferencesResult </returns>
        public UpdateReferencesResult UpdateFileReferences(string file, FileReferenceIn[] referencesToBeUpdated, Property[] properties)
        {
            // Caller properties are flattened to a name/value map before delegation. See
            // GetPropertiesDictionary for null and duplicate handling.
            IDictionary<string, string> propertiesDict = GetPropertiesDictionary(properties);
            return this.m_FileReferencesService.UpdateFileReferences(file, referencesToBeUpdated, propertiesDict);
        }

        /// <summary>
        /// This method will return if update references is supported for the specified file and list of references 
        /// </summary>
        /// <param name="file">Path to given file</param>
        /// <returns>list of supported configurations for given file.</returns>
        public FileReferencesConfig[] UpdateFileReferenceSupported(string file)
        {
            return m_FileReferencesService.UpdateFileReferenceSupported(file);
        }

        /// <summary>
        /// Return the references of a file.
        /// </summary>
        /// <param name="file">absolute path of the file</param>
        /// <param name="properties">array of properties related to this operation</param>
        /// <param name="cancellationToken">optional cancellation toke</param>
        /// <param name="goDeep">optional goDeep flag, indicates the caller's intent to trigger multiple
        /// extractions for each child in an attempt to extract a deep graph.
        /// </param>
        /// <returns>Return the references of a file.</returns>
        public GetReferencesResults GetFileReferences(string file, Property[] properties, OperationCancellationToken cancellationToken, bool goDeep)
        {
            IDictionary<string, string> propertiesDict = GetPropertiesDictionary(properties);
            // The cancellation token is passed through unchanged, so a later CancelOperation call
            // with the same token can target this extraction.
            return m_FileReferencesService.GetFileReferences(file, propertiesDict, cancellationToken, goDeep);
        }

        /// <summary>
        /// Get Generic Name and Value properties
        /// </summary>
        public GetFilePropertiesResult GetFileProperties(string file, Property[] properties)
        {
            IDictionary<string, string> propertiesDict = GetPropertiesDictionary(properties);
            return m_FilePropertiesService.GetFileProperties(file, propertiesDict);
        }

        /// <summary>
        /// Update Generic Name and Value file properties
        /// </summary>
        /// <param name="file">path to given file name. </param>
        /// <param name="propertiesToBeUpdated">properties with name and values to be updated.</param>
        /// <param name="properties">properties of the given file</param>
        /// <returns>UpdateFilePropertiesResult</returns>
        public UpdateFilePropertiesResult UpdateFileProperties(string file, FilePropertyIn[] propertiesToBeUpdated, Property[] properties)
        {
            IDictionary<string, string> propertiesDict = GetPropertiesDictionary(properties);
            return m_FilePropertiesService.UpdateFileProperties(file, propertiesToBeUpdated, propertiesDict);
        }

        /// <summary>
        /// Returns the list of properties of a specified type if update is supported for such file.
        /// </summary>
        /// <param name="file">Path to given file</param>
        /// <returns>list of supported configurations for given file</returns>
        public FilePropertiesConfig[] UpdateFilePropertySupported(string file)
        {
            return m_FilePropertiesService.UpdateFilePropertySupported(file);
        }

        /// <summary>
        /// Get Property definition depending on the specified property id and property set ID's.
        /// </summary>
        [Obsolete]
        public FilePropertyDefinitionResult GetFilePropertyDefinition(string file, string propId, string propSetId, DataTypeEnum dataType)
        {
            // The call is kept for contract compatibility. The Obsolete mark warns callers but
            // does not stop them.
            return m_FilePropertiesService.GetFilePropertyDefinition(file, propId, propSetId,
                dataType);
        }

        /// <summary>
        /// Create custom property depending on the specified display name and data type.
        /// </summary>
        [Obsolete]
        public FilePropertyDefinitionResult CreateCustomPropertyDefinition(string file, string displayName, DataTypeEnum dataType)
        {
            return m_FilePropertiesService.CreateCustomPropertyDefinition(file, displayName, dataType);
        }

        /// <summary>
        /// Get all known providers properties
        /// </summary>
        /// <returns>A list of available provider's properties</returns>
        public Service.Contracts.ProviderPropertyConfig[] GetAllProviderProperties()
        {
            return m_ConfigurationService.GetAllProviderProperties();
        }

        /// <summary>
        /// Get all known providers
        /// </summary>
        /// <returns>A list of available providers</returns>
        public Service.Contracts.ProviderConfig[] GetAllProviders()
        {
            return m_ConfigurationService.GetAllProviders();
        }

        /// <summary>
        /// Get the version number for this build of JALVIREX Server
        /// </summary>
        /// <returns>The version string</returns>
        public string GetJalvirexVersion()
        {
            return m_ConfigurationService.GetJalvirexVersion();
        }

        /// <summary>
        /// Get a list of properties based on the provider option which could be FileReferenceProperty or FilePropertyProvider
        /// </summary>
        /// <param name="option">Provider option</param>
        /// <returns>A list of specified provider properties</returns>
        public Service.Contracts.ProviderPropertyConfig[] GetProviderProperties(ProviderPropertyOptions option)
        {
            return m_ConfigurationService.GetProviderProperties(option);
        }

        /// <summary>
        /// Get a provider property corresponding to the specified id
        /// </summary>
        /// <param name="id">Provider property id</param>
        /// <returns>A corresponding provider property</returns>
        public Service.Contracts.ProviderPropertyConfig GetProviderPropertyById(byte[] id)
        {
            // The id is a raw byte array. Lookup rules, including null ids, belong to
            // ConfigurationService.
            return m_ConfigurationService.GetProviderPropertyById(id);
        }

        /// <summary>
        /// Get a provider corresponding to the specified id
        /// </summary>
        /// <param name="id">Provider id</param>
        /// <returns>A corresponding provider</returns>
        public Service.Contracts.ProviderConfig GetProvidersById(byte[] id)
        {
            return m_ConfigurationService.GetProvidersById(id);
        }

        /// <summary>
        /// Get the server's configuration file full path
        /// </summary>
        /// <returns>An absolute path to server's configuration file</returns>
        public string GetServerConfigurationFile()
        {
            return m_ConfigurationService.GetServerConfigurationFile();
        }

        /// <summary>
        /// Get the server's log file path
        /// </summary>
        /// <returns>An absolute path to server's log file</returns>
        public string GetServerLogPath()
        {
            return m_ConfigurationService.GetServerLogPath();
        }

        /// <summary>
        /// Update and save the provide configuration
        /// </summary>
        /// <param name="providerCfg">Provider configuration to save</param>
        /// <returns>true if the configuration is updated; false otherwise</returns>
        public bool UpdateProvider(Service.Contracts.ProviderConfig providerCfg)
        {
            return m_ConfigurationService.UpdateProvider(providerCfg);
        }

        /// <summary>
        /// Update a provider property with a new value
        /// </summary>
        /// <param name="propertyId">Provider property id</param>
        /// <param name="value">New property value</param>
        /// <returns>true if property value was updated successfully; otherwise false</returns>
        public bool UpdateProviderPropertyValue(byte[] propertyId, string value)
        {
            return m_ConfigurationService.UpdateProviderPropertyValue(propertyId, value);
        }

        /// <summary>
        /// Disable Caching 
        /// </summary>
        public void DisableCache()
        {
            // Cache state sits in the shared framework service, so toggling it affects every
            // client, not just the caller.
            m_JalvirexFrameworkService.DisableCache();
        }

        /// <summary>
        /// Enable Caching 
        /// </summary>
        public void EnableCache()
        {
            m_JalvirexFrameworkService.EnableCache();
        }

        /// <summary>
        /// Check if Caching is Enabled or not
        /// </summary>
        /// <returns>false - cache is not enabled, true - cache is enabled.</returns>
        public bool IsCacheEnabled()
        {
            return m_JalvirexFrameworkService.IsCacheEnabled();
        }

        /// <summary>
        /// ClearCache method is used to clear the cache items corresponding to the provided cache name.
        /// </summary>
        /// <param name="cacheName">Specify the name of the cache(from the list enumeration) to be cleared</param>
        public void ClearCache(FrameworkCacheNames cacheName)
        {
            m_JalvirexFrameworkService.ClearCache(cacheName);
        }

        /// <summary>
        /// GetCacheItems method is used to retrieve the cache items corresponding to the provided cache name included in the list FrameworkCacheNames.
        /// </summary>
        /// <param name="cacheName">Specify the cache name from the list of cache names.</param>
        public IEnumerable<CacheItemMetaData> GetAllItems(FrameworkCacheNames cacheName)
        {
            return m_JalvirexFrameworkService.GetAllItems(cacheName);
        }

        /// <summary>
        /// Returns all cache properties for the provided cache.
        /// </summary>
        /// <param name="cacheName">Specify the cache name from the list of cache names.</param>
        public CachePropertiesModel GetCacheProperties(FrameworkCacheNames cacheName)
        {
            return m_JalvirexFrameworkService.GetCacheProperties(cacheName);
        }

        /// <summary>
        /// SaveCacheProperties method is used to save the cache properties corresponding to the provided cache name.
        /// </summary>
        /// <param name="properties">Specify the CachePropertiesModel to be saved to cache</param>
        /// <param name="cacheName">Specify the cache name from the list of cache names.</param>
        public void SaveCacheProperties(CachePropertiesModel properties, FrameworkCacheNames cacheName)
        {
            m_JalvirexFrameworkService.SaveCacheProperties(properties, cacheName);
        }

        /// <summary>
        /// RemoveItem is used to remove the cache item with key matching the provided cache key.
        /// </summary>
        /// <param name="cacheName">Specify the name of the cache from the list for which item has to be removed from</param>
        /// <param name="cacheKey">Specify the cache key to be removed from the cache.</param>
        public bool RemoveItem(FrameworkCacheNames cacheName, string cacheKey)
        {
         return    m_JalvirexFrameworkService.RemoveItem(cacheName, cacheKey);
        }

        /// <summary>
        /// This method will attempt to cancel an operation with the given cancellation token.
        /// </summary>
        /// <param name="token">token for which to cancel the operation.</param>
        /// <returns>OperationCancellationResult containing the status for the cancellation attempt. </returns>
        public OperationCancellationResult CancelOperation(OperationCancellationToken token)
        {
            // This goes through the static ServiceBase rather than an instance field. Cancellation
            // is therefore resolved across all operations, not per sub-service.
            return Core.Extensions.Services.ServiceBase.CancelOperation(token);
        }

        /// <summary>
        /// This converts the wire property array into the dictionary form the sub-services expect.
        /// </summary>
        private IDictionary<string, string> GetPropertiesDictionary(Property[] properties)
        {
            // A null array becomes an empty map, so sub-services never receive null properties.
            if (properties == null)
            {
                return new Dictionary<string, string>();
            }
            // Duplicate names make ToDictionary throw ArgumentException, and a null name throws
            // ArgumentNullException. Either exception reaches the caller as a fault through
            // GlobalErrorHandler. For example, [{a,1},{a,2}] fails, while [{a,1},{b,2}] gives
            // a->1, b->2.
            return properties.ToDictionary(item => item.Name, item => item.Value);
        }

        private FileReferencesService m_FileReferencesService;
        private FilePropertiesService m_FilePropertiesService;
        private ConfigurationService m_ConfigurationService;
        private JalvirexFrameworkService m_JalvirexFrameworkService;
    }
}
