/*
 * Loads file operation provider add-ins and routes service calls to pooled instances of them.
 * Settings resolve the pipeline and lookup directories into an add-in store. Loading then builds
 * the provider properties, activates each configuration in a short-lived add-in process, keeps the
 * provider tokens whose id matches a configuration, and creates instances for each enabled
 * configuration. A call picks the least-queued instance that has not failed to load, repairs it if
 * its add-in process changed, and runs under a per-service named lock unless the service is
 * flagged ThreadSafe. A half-minute timer unloads idle instances. SetInitializationSettings and
 * SetConfigurationFuncs must run before LoadFileOperationProviders.
 */
using Autodesk.Common;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts.AddIns;
using JALVIREX.Common.Utils;
using JALVIREX.Core.Common;
using JALVIREX.Core.Contracts;
using JALVIREX.Core.Logging;
using JALVIREX.Core.Utils;
using JALVIREX.Logger;
using JALVIREX.Logger.Logging;
using JALVIREX.SDK.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace JALVIREX.Core.Internal
{
    /// <summary>
    /// The initialization status, the named lock registry and the inactivity-sweep lock are static,
    /// so every manager instance in the process shares them. All other state belongs to one
    /// instance and is filled by LoadFileOperationProviders.
    /// </summary>
    internal class CoreOperationManager
    {
        #region static fields

        /// <summary>
        /// Backing int for InitializationStatus, so that writes can go through
        /// Interlocked.Exchange. It starts at NotInitialized, which keeps the inactivity sweep from
        /// doing any work.
        /// </summary>
        static private int _statusInt = (int)InitializationStatus.NotInitialized;

        /// <summary>
        /// Hands out lock objects by string key. This class keys them by a file service IdString, a
        /// source file name or a provider key, and all three kinds of key share this one registry.
        /// </summary>
        static readonly NamedLockManager _namedlocker = new NamedLockManager();

        /// <summary>
        /// Held for the whole inactivity sweep. Because it is static, it serializes the sweeps of
        /// every manager instance, and any internal code that takes it blocks the sweep until it is
        /// released.
        /// </summary>
        internal static readonly object CheckForInactiveLock = new object();

        #endregion

        #region static properties

        /// <summary>
        /// The getter is a plain cast of the backing field. The value also decides what
        /// FireInitializeEvent reports and whether CheckForInactiveProviders does anything, since
        /// the sweep only runs at Success or Warning.
        /// </summary>
        internal static InitializationStatus InitializationStatus
        {
            get
            {
                return (InitializationStatus)_statusInt;
            }

            set
            {
                Interlocked.Exchange(ref _statusInt, (int)value);
            }
        }

        /// <summary>
        /// Receives status notifications on a thread-pool task started by FireInitializeEvent.
        /// While it is null, no notifications are sent.
        /// </summary>
        internal static Action<InitializationStatusArgs> InitializationStatusCallback { get; set; }

        internal static readonly ConcurrentBag<Exception> InitWarningExceptions = new ConcurrentBag<Exception>();

        #endregion

        #region fields

        private readonly IAddInProcessFactory _addInProcessFactory;
        private readonly IAddInStoreFactory _addInStoreFactory;
        private readonly IAddInExceptions _addInsExceptions;
        private readonly IFileOperationProviderTypes _fileOperationProviderTypes;
        private readonly IInitializationContextFactory _initializationContextFactory;
        private readonly IOperationProviderProperties _providerProperties;
        /// <summary>
        /// Created by SetInitializationSettings and read through AddInStore, which throws while it
        /// is null.
        /// </summary>
        private IAddInStore _addInStore;
        /// <summary>
        /// Configurations keyed by provider id. LoadFileOperationProviders replaces the whole
        /// dictionary; after that, the Update methods change the configurations it holds, not its
        /// keys.
        /// </summary>
        private Dictionary<Guid, FileOperationProviderConfiguration> _availableFileOperationProvider_id_to_Cfg;
        /// <summary>
        /// Add-in tokens keyed by provider id. LoadFileOperationProviderTokens stores only ids that
        /// already have a configuration, so every key here is also a key of the configuration map.
        /// </summary>
        private readonly Dictionary<Guid, IAddInToken> _availableFileOperationProvider_id_to_Tokens;
        /// <summary>
        /// Active instance pool per provider id, which ExecuteProviderServiceMethod selects from.
        /// UpdateInstances replaces a provider's bag when it shrinks the pool, and the sweep
        /// unloads instances without removing them from it.
        /// </summary>
        private ConcurrentDictionary<Guid, ConcurrentBag<FileOperationProvider>> _fileOperationProvider_id_to_instances;

        /// <summary>
        /// Instances taken out of the active pool when UpdateInstances lowers the count. They are
        /// moved back first when the count rises again, and the sweep unloads idle ones and drops
        /// them.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, ConcurrentBag<FileOperationProvider>> _fileOperationProvider_id_to_filteredOutInstances;

        /// <summary>
        /// Service configurations grouped by configuration type, so
        /// GetFileServiceConfigurationsByExtension can filter only the reference or only the
        /// property service configurations.
        /// </summary>
        private readonly ConcurrentDictionary<Type, ConcurrentBag<FileServiceConfiguration>> _fileService_type_to_cfgs;
        /// <summary>
        /// Maps a service id to its configuration. It is filled with TryAdd, so the first
        /// configuration registered for a service id is the one kept.
        /// </summary>
        private readonly ConcurrentDictionary<FileOperationProviderServiceId, FileServiceConfiguration> _fileOperationProviderServiceId_to_serviceCfg;
        /// <summary>
        /// Maps a service id to the property list passed to that service's SetProperties. A
        /// provider's reference service and property service are given the same list object.
        /// </summary>
        private readonly ConcurrentDictionary<FileOperationProviderServiceId, List<ProviderProperty>> _fileOperationProviderServiceId_to_properties;
        /// <summary>
        /// Reverse index from a property to the file services that use it, keyed by service Id so
        /// that repeated loads or repairs overwrite an entry instead of duplicating it.
        /// UpdateProviderProperty walks it to push a changed value.
        /// </summary>
        private readonly ConcurrentDictionary<ProviderProperty, ConcurrentDictionary<Guid, FileService>> _property_to_services;
        /// <summary>
        /// Holds the single shared instance of each provider property. Loading swaps equal
        /// properties in the configurations for the entry here, so setting a value once reaches
        /// every configuration and service that holds it.
        /// </summary>
        private readonly List<ProviderProperty> _allProviderProperties;

        /// <summary>
        /// UTC time of the last enabled, reference-enabled or filter change per provider id. It is
        /// created on the first record and read by CheckForUpdatedProviders.
        /// </summary>
        private ConcurrentDictionary<Guid, DateTime> _fileOperationProviderId_to_LastUpdateTime;

        private InitializationSettings _settings;

        /// <summary>
        /// Callbacks set by SetConfigurationFuncs. They take freshly built configurations or
        /// properties and return the ones to use, so persisted values can replace defaults during
        /// loading.
        /// </summary>
        private Func<IEnumerable<ProviderProperty>, IEnumerable<ProviderProperty>> _savedCorePropertiesFunc;
        private Func<FileOperationProviderConfiguration, FileOperationProviderConfiguration>
                _savedFileOperationProviderConfigurationFunc;
        private Func<FileReferenceServiceConfiguration, FileReferenceServiceConfiguration>
                _savedFileReferenceServiceConfigurationFunc;
        private Func<FilePropertyServiceConfiguration, FilePropertyServiceConfiguration>
                _savedFilePropertyServiceConfigurationFunc;

        /// <summary>
        /// Starts empty so GetProviderPropertyValue works before loading.
        /// LoadManagerProviderProperties replaces it with a manager holding the core properties and
        /// their defaults.
        /// </summary>
        private ProviderPropertyManager _providerPropsMgr = new ProviderPropertyManager();
        /// <summary>
        /// Drives CheckForInactiveProviders. It raises Elapsed on a thread-pool thread, so the
        /// sweep runs concurrently with service calls.
        /// </summary>
        private readonly System.Timers.Timer _checkForInactiveProvidersTimer = new System.Timers.Timer();

        #endregion

        #region properties

        /// <summary>
        /// Throws until SetInitializationSettings has created the store, so any attempt to load
        /// before the settings are set fails here.
        /// </summary>
        private IAddInStore AddInStore
        {
            get
            {
                if (_addInStore == null)
                    throw new InvalidOperationException(nameof(AddInStore) + " is not initialized");
                return _addInStore;
            }
        }

        /// <summary>
        /// Base for relative pipeline and lookup paths. It is set once in the constructor to the
        /// application's base directory.
        /// </summary>
        internal string ApplicationRoot { get; private set; }

        /// <summary>
        /// Throws until SetInitializationSettings runs. CreateFileOperationProviderInstance,
        /// CreateFopInstance and the repair path read it.
        /// </summary>
        internal InitializationSettings Settings
        {
            get
            {
                if (_settings == null)
                    throw new InvalidOperationException(nameof(Settings) + " is not initialized");
                return _settings;
            }
        }

        internal IEnumerable<ProviderProperty> AllProviderProperties => _allProviderProperties;

        /// <summary>
        /// Returns false, so the ProcessesType.Single branches in CreateFopInstance and
        /// UnloadFileOperationProviderInstance are not taken. Every instance therefore gets its own
        /// add-in process, and only the instances passed in are unloaded.
        /// </summary>
        internal static bool SupportProcessTypeSingle => false;
        #endregion

        /// <summary>
        /// Keys are case-insensitive, so provider names that differ only in letter case share one
        /// entry.
        /// </summary>
        internal ConcurrentDictionary<string, IAddInProcess> FileOperationProvider_to_CurrentAddInProcess
                = new ConcurrentDictionary<string, IAddInProcess>(StringComparer.InvariantCultureIgnoreCase);
        internal ConcurrentDictionary<string, DateTime> FileOperationProvider_to_LastServiceAccess
                = new ConcurrentDictionary<string, DateTime>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Serializes two steps in ExecuteProviderServiceMethod: choosing an instance and raising
        /// its queued count. Concurrent callers then see each other's counts and spread across the
        /// pool.
        /// </summary>
        private readonly object selectProvLock = new object();
        /// <summary>
        /// Add-in processes opened only to activate configurations.
        /// ShutdownAddInProcessesForConfigurations empties the list and shuts them down.
        /// </summary>
        private readonly List<IAddInProcess> _AddInProcessesForConfigurations = new List<IAddInProcess>();

        #region ctor

        /// <summary>
        /// Every dependency is required. The timer starts here, before any settings or providers
        /// exist. The handler registered on the static FileOperationProvider event keeps this
        /// manager reachable for as long as the event holds it.
        /// </summary>
        internal CoreOperationManager(IAddInProcessFactory addInProcessFactory, IAddInStoreFactory addInStoreFactory, IAddInExceptions addInsExceptions, IFileOperationProviderTypes fileOperationProviderTypes, IInitializationContextFactory initializationContextFactory,
            IOperationProviderProperties providerProperties)
        {
            _addInProcessFactory = addInProcessFactory ?? throw new ArgumentNullException(nameof(addInProcessFactory));
            _addInStoreFactory = addInStoreFactory ?? throw new ArgumentNullException(nameof(addInStoreFactory));
            _addInsExceptions = addInsExceptions ?? throw new ArgumentNullException(nameof(addInsExceptions));
            _fileOperationProviderTypes = fileOperationProviderTypes ?? throw new ArgumentNullException(nameof(fileOperationProviderTypes));
            _initializationContextFactory = initializationContextFactory ?? throw new ArgumentNullException(nameof(initializationContextFactory));
            _providerProperties = providerProperties ?? throw new ArgumentNullException(nameof(providerProperties));
            _availableFileOperationProvider_id_to_Cfg = new Dictionary<Guid, FileOperationProviderConfiguration>();
            _availableFileOperationProvider_id_to_Tokens = new Dictionary<Guid, IAddInToken>();
            _fileOperationProvider_id_to_filteredOutInstances = new ConcurrentDictionary<Guid, ConcurrentBag<FileOperationProvider>>();
            _fileOperationProvider_id_to_instances = new ConcurrentDictionary<Guid, ConcurrentBag<FileOperationProvider>>();
            _fileService_type_to_cfgs = new ConcurrentDictionary<Type, ConcurrentBag<FileServiceConfiguration>>();
            _fileOperationProviderServiceId_to_serviceCfg = new ConcurrentDictionary<FileOperationProviderServiceId, FileServiceConfiguration>();
            _fileOperationProviderServiceId_to_properties = new ConcurrentDictionary<FileOperationProviderServiceId, List<ProviderProperty>>();
            _property_to_services = new ConcurrentDictionary<ProviderProperty, ConcurrentDictionary<Guid, FileService>>();
            _allProviderProperties = new List<ProviderProperty>();

            // Set the base directory for the dll filepath default
            ApplicationRoot = AppContext.BaseDirectory;

            _checkForInactiveProvidersTimer.Elapsed += CheckForInactiveProviders;
            // Half a minute, which is 30,000 ms between sweeps; AutoReset makes it repeat.
            _checkForInactiveProvidersTimer.Interval = TimeSpan.FromMinutes(0.5).TotalMilliseconds;
            _checkForInactiveProvidersTimer.AutoReset = true;
            _checkForInactiveProvidersTimer.Enabled = true;

            // Setup when the FileOperationProvider param mapping has been updated
            FileOperationProvider.UpdatePropertyToServiceMap += UpdatePropertyToServiceMap;
        }

        #endregion

        #region ICoreOperationManager

        #region From ICoreOperationManager Contract
        /// <summary>
        /// Only the first call takes effect and returns true; later calls return false. A null
        /// argument becomes default settings built from ApplicationRoot, an empty lookup list and
        /// no forced initial load. _settings is assigned before the pipeline check, so even a call
        /// that throws blocks later calls.
        /// </summary>
        internal bool SetInitializationSettings(InitializationSettings settings)
        {
            if (_settings != null) /* Only can set once */
                return false;

            _settings = settings ?? new InitializationSettings(ApplicationRoot, new List<string>(), forceInitialLoadOfAllProviders: false);

            // Convert pipeline directory into absolute path

            string pipelineDirectoryAbsolute = "";
            try
            {
                // Expands environment variables, joins a relative path to ApplicationRoot, then
                // normalizes it. For example, "Pipeline" with root C:\App\ becomes
                // C:\App\Pipeline. Rootedness is tested on the raw setting, not on the expanded
                // value.
                pipelineDirectoryAbsolute = Environment.ExpandEnvironmentVariables(Settings.PipelineDirectory);
                if (!Path.IsPathRooted(Settings.PipelineDirectory))
                {
                    pipelineDirectoryAbsolute = Path.Combine(ApplicationRoot, pipelineDirectoryAbsolute);
                }
                pipelineDirectoryAbsolute = Path.GetFullPath(pipelineDirectoryAbsolute);

                // A missing pipeline directory is fatal. Unlike a lookup path, it is not skipped,
                // and the exception leaves the method.
                if (!Directory.Exists(pipelineDirectoryAbsolute))
                {
                    throw new DirectoryNotFoundException(string.Format(Resource.SetInitializationSettingEx_PipelineNotExist, pipelineDirectoryAbsolute));
                }

                JalvirexRollingLog.Instance.LogInformation(pipelineDirectoryAbsolute);
            }
            catch (Exception ex)
            {
                // The wrapper only adds the resolved path to the log. throw; rethrows the original
                // exception with its stack, so callers never see the wrapper.
                var exEx = new Exception($"PipelineDirectory: {pipelineDirectoryAbsolute}", ex);
                JalvirexRollingLog.Instance.LogError(exEx);
                throw;
            }

            // Convert paths to absolute paths
            var otherLookupDirs = Settings.ProviderLookupPaths;
            var providersLookupPathsAbsolute = new List<string>();
            // Each lookup path is resolved the same way as the pipeline directory, but failures
            // are logged and skipped so that one bad entry does not stop the rest. Blank entries,
            // paths that cannot be expanded or normalized, and directories that do not exist are
            // all left out.
            foreach (var dir in otherLookupDirs)
            {
                if (string.IsNullOrWhiteSpace(dir))
                {
                    JalvirexRollingLog.Instance.LogWarning("Addin lookup path is empty");
                    continue;
                }
                try
                {
                    var providerLookupPathAbsolute = Environment.ExpandEnvironmentVariables(dir);
                    if (!Path.IsPathRooted(providerLookupPathAbsolute))
                    {
                        providerLookupPathAbsolute = Path.Combine(ApplicationRoot, providerLookupPathAbsolute);
                    }
                    providerLookupPathAbsolute = Path.GetFullPath(providerLookupPathAbsolute);

                    if (Directory.Exists(providerLookupPathAbsolute))
                    {
                        providersLookupPathsAbsolute.Add(providerLookupPathAbsolute);
                        JalvirexRollingLog.Instance.LogInformation($"Addin lookup path: {providerLookupPathAbsolute}");
                    }
                    else
                    {
                        JalvirexRollingLog.Instance.LogWarning($"Addin lookup path: {providerLookupPathAbsolute} is not found");
                    }
                }
                catch (Exception ex)
                {
                    JalvirexRollingLog.Instance.LogError(new Exception($"Addin lookup path: {dir}", ex));
                }
            }

            // Convert providersLookupPathsAbsolute to Distinct values to avoid duplicate lookup analysis
            var providersLookupPathsAbsoluteDistinct = providersLookupPathsAbsolute.Distinct(StringComparer.CurrentCultureIgnoreCase);

            // Create AddInStore with settings
            var settingsAddInStore = new AddInStoreSettings(pipelineDirectoryAbsolute, providersLookupPathsAbsoluteDistinct.ToArray());
            // The store gets the resolved pipeline directory and the distinct lookup paths. From
            // here on, AddInStore no longer throws.
            _addInStore = _addInStoreFactory.CreateAddInStore(settingsAddInStore);

            return true;
        }

        /// <summary>
        /// Does nothing when there is no callback. The status is read inside the task, so it
        /// reports the value at the time the task runs, which can be later than the value at the
        /// call.
        /// </summary>
        internal static void FireInitializeEvent(string information, List<Exception> warningEx = null)
        {
            if (InitializationStatusCallback == null)
                return;

            // Run in separate Task to not impact Core OperationManager Performance 
            Task.Run(() =>
            {
                InitializationStatusCallback(new InitializationStatusArgs(InitializationStatus, information, warningEx));
            });
        }

        /// <summary>
        /// Steps run in a fixed order. Properties come first because configuration loading reuses
        /// the _allProviderProperties entries. Configurations come before tokens because tokens are
        /// kept only for known ids. Tokens come before instances because instance creation looks
        /// each token up.
        /// </summary>
        internal void LoadFileOperationProviders()
        {
            LogMessageBeginAndEnd.Execute(() =>
            {
                // This fires events for the status window
                FireInitializeEvent(Resource.CoreOpMgrLoadProvPropMsg);
                LoadManagerProviderProperties();

                FireInitializeEvent(Resource.CoreOpMgrLoadFileOpProvConfigMsg);
                _availableFileOperationProvider_id_to_Cfg = LoadFileOperationProviderConfigurations();

                FireInitializeEvent(Resource.CoreOpMgrLoadFileOpProvInstInfoMsg);
                LoadFileOperationProviderTokens();

                FireInitializeEvent(Resource.CoreOpMgrCreateFileOpProvInstMsg);
                // Both the configuration map and the pool are replaced rather than merged, so a
                // second call starts from new dictionaries.
                _fileOperationProvider_id_to_instances = CreateFileOperationProviderInstances();
            }, nameof(LoadFileOperationProviders));
        }

        /// <summary>
        /// Returns false for an unknown id, or when the property's SetValue rejects the value. On
        /// success the shared property object already carries the new value. Core properties are
        /// also pushed to the property manager, and every file service mapped to the property
        /// receives it through UpdateProperties.
        /// </summary>
        internal bool UpdateProviderProperty(Guid propertyId, string value)
        {
            /*  Update allProviderProperties */
            var isSaved = false;
            var providerPropertyIndex = _allProviderProperties.IndexOf(propertyId);

            if (providerPropertyIndex >= 0)
            {
                var savedProviderProperty = _allProviderProperties[providerPropertyIndex];

                // try to save
                isSaved = savedProviderProperty.SetValue(value);
                
                if (isSaved)
                {
                    if (savedProviderProperty.IsCoreMgrProperty)
                    {
                        // The property manager was built from the mirrors stored as
                        // CommonUtilsProperty by LoadManagerProviderProperties, so the mirror is
                        // passed here, not the property itself.
                        _providerPropsMgr.UpdateProperties(new[] { savedProviderProperty.CommonUtilsProperty }, new[] { value });
                    }
                    if (_property_to_services.TryGetValue(savedProviderProperty, out var mapProviderPropToServicesDict))
                    {
                        foreach (var service in mapProviderPropToServicesDict.Values)
                        {
                            service.UpdateProperties(new List<ProviderProperty> { savedProviderProperty });
                        }
                    }
                }
            }
            
            return isSaved;
        }


        /// <summary>
        /// Looks the name up in a property manager instance built over the caller's input
        /// properties. When asked, a name found as a provider property is removed from the caller's
        /// dictionary, so later processing of that dictionary no longer sees it.
        /// </summary>
        internal ProviderPropertyValue GetProviderPropertyValue(string providerPropertyName, IDictionary<string, string> inputProps, bool removeInputPropIfFound)
        {
            var ppMgrInstance = _providerPropsMgr.GetInstance(inputProps);
            var retValue = ppMgrInstance.GetProperty(providerPropertyName);
            if (removeInputPropIfFound && retValue.IsProviderProperty)
            {
                inputProps.Remove(providerPropertyName);
            }

            return retValue;
        }

        /// <summary>
        /// Throws InvalidOperationException for an unknown service id instead of returning null.
        /// </summary>
        internal FileServiceConfiguration GetFileServiceConfiguration(FileOperationProviderServiceId providerOperationId)
        {
            if (!_fileOperationProviderServiceId_to_serviceCfg.TryGetValue(providerOperationId, out var fileSvcCfg))
            {
                throw new InvalidOperationException("File Service Configuration not found for File Operation Provider Service Id: " + providerOperationId.ToString());
            }

            return fileSvcCfg;
        }

        internal void GetFileServiceConfigurations(Type t, SourceFile file, out IEnumerable<FileServiceConfiguration> enabledCfgs,
        out IEnumerable<FileServiceConfiguration> disabledCfgs)
        {
            GetFileServiceConfigurationsByExtension(t, file.FileExtension, out enabledCfgs, out disabledCfgs);
        }

        /// <summary>
        /// Unknown types yield two empty lists. A configuration counts as enabled when both the
        /// provider and the service are True. Only the property and reference service types get an
        /// enabled list, ordered by ascending Priority, so priorities 5 and 1 come back as 1, 5.
        /// Disabled means either status is False, so a status that is neither True nor False leaves
        /// a configuration out of both lists. Both results are deferred queries that run when the
        /// caller enumerates them.
        /// </summary>
        internal void GetFileServiceConfigurationsByExtension(Type t, string extension,
            out IEnumerable<FileServiceConfiguration> enabledCfgs,
            out IEnumerable<FileServiceConfiguration> disabledCfgs)
        {
            if (!_fileService_type_to_cfgs.TryGetValue(t, out var configs))
            {
                enabledCfgs = Array.Empty<FileServiceConfiguration>();
                disabledCfgs = Array.Empty<FileServiceConfiguration>();
                return;
            }

            var enabledFileSvcCfgs = (from fileSrvCfg in configs
                                      where
                                          fileSrvCfg.ParentFileOperationProviderCfg.Enabled.Value == EnabledStatus.True && fileSrvCfg.Enabled.Value == EnabledStatus.True &&
                                          fileSrvCfg.IsSupportedExtension(extension)
                                      select fileSrvCfg);

            if (enabledFileSvcCfgs.Any())
            {
                if (t == _fileOperationProviderTypes.FilePropertyServiceCfgType)
                {
                    enabledCfgs = enabledFileSvcCfgs.OrderBy(x => x.Priority);
                }
                else if (t == _fileOperationProviderTypes.FileReferenceServiceCfgType)
                {
                    enabledCfgs = enabledFileSvcCfgs.OrderBy(x => x.Priority);
                }
                else
                {
                    enabledCfgs = Array.Empty<FileServiceConfiguration>();
                }
            }
            else
            {
                enabledCfgs = Array.Empty<FileServiceConfiguration>();
            }

            disabledCfgs = from fileSrvCfg in configs
                           where
                               fileSrvCfg.IsSupportedExtension(extension) &&
                               (fileSrvCfg.ParentFileOperationProviderCfg.Enabled.Value == EnabledStatus.False ||
                                fileSrvCfg.Enabled.Value == EnabledStatus.False)
                           select fileSrvCfg;
        }

        #endregion

        #region JalvirexAccess

        /// <summary>
        /// Returns false for an unknown id. Enabling a provider that has no pool yet creates its
        /// instances straight into the live pool. Disabling only changes the status; the sweep
        /// later unloads idle instances. Instance creation can throw, and by then the status has
        /// already been set.
        /// </summary>
        internal bool UpdateProviderEnabled(Guid providerId, EnabledStatus status)
        {
            if (_availableFileOperationProvider_id_to_Cfg.TryGetValue(providerId, out var fopCfg))
            {
                fopCfg.Enabled.Value = status;
            }
            else
            {
                return false;
            }

            if (status == EnabledStatus.True && !_fileOperationProvider_id_to_instances.TryGetValue(providerId, out _))
            {
                CreateFileOperationProviderInstance(fopCfg, _fileOperationProvider_id_to_instances);
            }

            RecordProviderConfigUpdateTime(fopCfg.Id);

            return true;
        }

        /// <summary>
        /// Changes only the reference service's status and leaves the instances as they are. The
        /// recorded time lets CheckForUpdatedProviders report the change.
        /// </summary>
        internal bool UpdateFileReferenceServiceEnable(Guid providerId, EnabledStatus status)
        {
            if (_availableFileOperationProvider_id_to_Cfg.TryGetValue(providerId, out var fopCfg))
            {
                fopCfg.FileReferenceServiceCfg.Enabled.Value = status;
            }
            else
            {
                return false;
            }

            // Don't load FRS, FPS updates in real-time but note the time and check for statuses in subsequent file operations where requested...
            RecordProviderConfigUpdateTime(fopCfg.Id);

            return true;
        }

        /// <summary>
        /// Sets the idle limit read by CheckForInactiveProviders. A value below 1 keeps enabled
        /// instances from being unloaded for idleness. No update time is recorded.
        /// </summary>
        internal bool UpdateUnloadAfterMinutesOfInactivities(Guid providerId, int minute)
        {
            if (_availableFileOperationProvider_id_to_Cfg.TryGetValue(providerId, out var fopCfg))
            {
                fopCfg.UnloadAfterMinutesofInactivity.Value = minute;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the request with the configured count, not with the pool size. It locks on the
        /// configuration's Instances object, so concurrent resizes of one provider run one at a
        /// time. Returns false when the provider has no pool or no configuration.
        /// </summary>
        internal bool UpdateInstances(Guid providerId, int instances)
        {
            if (!_fileOperationProvider_id_to_instances.TryGetValue(providerId, out var currentFileOperationProviders)) 
                return false;
            /*
               If adding instances is needed
               First check if there are filtered out instances that we can move back to general use before creating new instances of a provider.
               if this only partially closes the gap of added instances, create new provider instances to fill the gap
               if the gap was closed by the filtered out instances, possibly remove some of the existing providers
             */
            if (_availableFileOperationProvider_id_to_Cfg.TryGetValue(providerId, out var providerCfg))
            {
                lock (providerCfg.Instances)
                {
                    if (providerCfg.Instances.Value < instances)
                    {

                        // If more instances are needed than currently exist,
                        // first fill in the gap from the filtered-out instances.
                        var filteredOutInstances = instances - providerCfg.Instances.Value;
                        if (_fileOperationProvider_id_to_filteredOutInstances.TryGetValue(providerId, out var filteredout))
                        {
                            // Moves back at most the size of the gap; any further filtered-out
                            // instances stay where they are.
                            while (filteredOutInstances > 0 && filteredout.TryTake(out var opsprovider))
                            {
                                currentFileOperationProviders.Add(opsprovider);
                                filteredOutInstances--;
                            }
                        }

                        if (filteredOutInstances > 0)
                        {
                            var logprops = new Dictionary<string, object>
                                {{"Id", providerCfg.Id}, {"Name", providerCfg.DisplayName}};
                            // If a gap remains, fill it in with new provider instances.
                            var availableProvider =
                                _availableFileOperationProvider_id_to_Tokens.Where(availableProvider =>
                                        availableProvider.Key.Equals(providerCfg.Id)).Select(availableProvider =>
                                        availableProvider.Value)
                                    .FirstOrDefault();

                            // New instances are created unloaded (loadProvider false) and go into
                            // the live pool through GetOrAdd. ExecuteProviderServiceMethod
                            // activates them through repair on first use.
                            CreateFopInstance(providerCfg, _fileOperationProvider_id_to_instances, logprops,
                                availableProvider, false, filteredOutInstances);

                            providerCfg.Instances.Value = instances;
                        }
                        else // with full gap fill using filtered out providers...
                        {
                            providerCfg.Instances.Value = instances;
                        }

                    }
                    else
                    {
                        // Instances in LoadFailure are left out of both the kept set and the
                        // filtered-out set, so they drop out of the pool. The rest are ordered
                        // least busy first, which is the same order ExecuteProviderServiceMethod
                        // uses to choose.
                        var eligibleForFilteredoutInstances = currentFileOperationProviders
                                                            .Where(opsProvider => opsProvider.Status != StatusType.LoadFailure)
                                                            .OrderBy(opsProvider => opsProvider.QueuedServiceExecutionCount)
                                                            .ThenBy(opsProvider => opsProvider.Status)
                                                            .ThenBy(opsProvider => opsProvider.LastUse);

                        var remainingInstances = new ConcurrentBag<FileOperationProvider>(eligibleForFilteredoutInstances.Take(instances));
                        // For example, configured 4 and requested 1: the first instance in the
                        // order stays and the last 3 move to the filtered-out bag. A request equal
                        // to the configured count keeps every eligible instance and moves none.
                        var filteredoutInstances = new ConcurrentBag<FileOperationProvider>(eligibleForFilteredoutInstances.Reverse().Take(providerCfg.Instances.Value - instances));
                        if (_fileOperationProvider_id_to_filteredOutInstances.TryGetValue(providerId, out var value))
                        {
                            foreach (var fop in filteredoutInstances)
                            {
                                value.Add(fop);
                            }
                        }
                        else
                        {
                            _ = _fileOperationProvider_id_to_filteredOutInstances.TryAdd(providerId, filteredoutInstances);
                        }
                        // TryUpdate succeeds only while the pool still holds the bag read at the
                        // start, so a pool replaced in the meantime is not overwritten.
                        if (!_fileOperationProvider_id_to_instances.TryUpdate(providerId, remainingInstances, currentFileOperationProviders))
                        {
                            //assume that the updating was not needed
                            return false;
                        }
                        providerCfg.Instances.Value = instances;
                    }
                }//lock (providerCfg.Instances)
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Changes only the reference service's priority, which orders the enabled results of
        /// GetFileServiceConfigurationsByExtension. No update time is recorded.
        /// </summary>
        internal bool UpdatePriority(Guid providerId, int priority)
        {
            if (_availableFileOperationProvider_id_to_Cfg.TryGetValue(providerId, out var fopCfg))
            {
                fopCfg.FileReferenceServiceCfg.Priority.Value = priority;
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores a copy of the given extensions and records the time for CheckForUpdatedProviders.
        /// </summary>
        internal bool UpdateFilterExtensions(Guid providerId, IEnumerable<string> filterExtensions)
        {
            if (!_availableFileOperationProvider_id_to_Cfg.TryGetValue(providerId, out var fopCfg))
            {
                return false;
            }

            fopCfg.FileReferenceServiceCfg.FilteredExtensions.Value = filterExtensions.ToList();

            RecordProviderConfigUpdateTime(fopCfg.Id);

            return true;
        }
        /// <summary>
        /// Runs through ExecuteProviderServiceMethod, so instance selection, repair and locking all
        /// apply. Nothing happens when the provider has no pool, no property service or a disabled
        /// one, yet the method returns true in every case that does not throw.
        /// </summary>
        internal bool UpdateCustomConfiguration(Guid providerId, IFilePropertyServiceCustomConfiguration filePropCustomCfg)
        {
            ExecuteProviderServiceMethod(_fileOperationProviderTypes.FilePropertyServiceType, providerId,
                provider =>
                {
                    if (provider.Provider != null && provider.ProviderCfg != null)
                    {
                        var isEnabled = provider.ProviderCfg.FilePropertyServiceCfg?.Enabled?.Value == EnabledStatus.True;
                        if (isEnabled)
                        {
                            if (provider.Provider.FilePropertyService != null)
                            {
                                provider.Provider.FilePropertyService.UpdateCustomConfiguration(filePropCustomCfg);
                            }
                        }
                    }
                });

            return true;
        }
        /// <summary>
        /// Takes the same path as UpdateCustomConfiguration. The action runs before
        /// ExecuteProviderServiceMethod returns, so retValue is set by then. It stays null in the
        /// cases where nothing runs.
        /// </summary>
        internal IFilePropertyServiceCustomConfiguration GetCustomConfiguration(Guid providerId)
        {
            IFilePropertyServiceCustomConfiguration retValue = null;
            ExecuteProviderServiceMethod(_fileOperationProviderTypes.FilePropertyServiceType, providerId,
                provider =>
                {
                    if (provider.Provider != null && provider.ProviderCfg != null)
                    {
                        var isEnabled = provider.ProviderCfg.FilePropertyServiceCfg?.Enabled?.Value == EnabledStatus.True;
                        if (isEnabled)
                        {
                            if (provider.Provider.FilePropertyService != null)
                            {
                                retValue = provider.Provider.FilePropertyService.GetCustomConfiguration();
                            }
                        }
                    }
                });

            return retValue;
        }


        #endregion

        #region Help from CheckForActiveFileOperationProvider

        /// <summary>
        /// Stores the current UTC time, replacing any earlier time recorded for the id.
        /// </summary>
        private void RecordProviderConfigUpdateTime(Guid providerCfgId)
        {
            // initialize store if necessary
            if (_fileOperationProviderId_to_LastUpdateTime == null)
            {
                _fileOperationProviderId_to_LastUpdateTime = new ConcurrentDictionary<Guid, DateTime>();
            }

            // record timestamp
            _fileOperationProviderId_to_LastUpdateTime.AddOrUpdate(providerCfgId, DateTime.UtcNow,
                (key, oldValue) => DateTime.UtcNow);

        }

        /// <summary>
        /// opStartTime is compared with UTC timestamps, so callers must pass UTC. Returns the
        /// display names, joined by ", ", of providers changed after opStartTime whose reference
        /// service supports the extension, for example "A, B". Returns null when nothing qualifies
        /// or nothing was ever recorded.
        /// </summary>
        internal string CheckForUpdatedProviders(string extension, DateTime opStartTime)
        {
            if (_fileOperationProviderId_to_LastUpdateTime == null || _fileOperationProviderId_to_LastUpdateTime.Count == 0)
                return null;

            // extract recently updated providers
            var recentlyUpdatedIds = from idToUpdatedTimePair in _fileOperationProviderId_to_LastUpdateTime
                                     where idToUpdatedTimePair.Value > opStartTime &&
                                     _availableFileOperationProvider_id_to_Cfg.ContainsKey(idToUpdatedTimePair.Key)
                                     select idToUpdatedTimePair.Key;

            // check if they match the supported extension
            var sb = new StringBuilder();
            foreach (var recentlyUpdatedId in recentlyUpdatedIds)
            {
                var cfg = _availableFileOperationProvider_id_to_Cfg[recentlyUpdatedId];
                if (cfg != null && cfg.FileReferenceServiceCfg != null &&
                    cfg.FileReferenceServiceCfg.IsSupportedExtension(extension))
                {
                    if (sb.Length > 0)
                        sb.Append(", ");
                    sb.Append(cfg.DisplayName);
                }
            }

            return sb.Length == 0 ? null : sb.ToString();
        }

        #endregion

        #endregion

        #region Core Operations


        /// <summary>
        /// Unknown ids return without running the action. The queued count is raised inside
        /// selectProvLock and lowered either after the action or when the instance lacks the
        /// service type. Repair happens outside that lock but under the provider's own named lock.
        /// Services flagged ThreadSafe run concurrently; all others run one at a time per service
        /// IdString.
        /// </summary>
        internal void ExecuteProviderServiceMethod(Type t, Guid operationProviderServiceId, Action<FileOperationProvider> executeMethodAction)
        {
            // Get Registered Cfgs - Provider Instances & their services (all/any)
            if (!_fileOperationProvider_id_to_instances.TryGetValue(operationProviderServiceId,
                out var currentFileOperationProviders))
            {
                return;
            }

            // Get Provider
            FileOperationProvider fileOperationProvider;

            // Lock select/mark provider for service execution
            lock (selectProvLock)
            {
                // Select Provider based on:
                // FileOperationProviders that are not in LoadFailure Status
                // QueuedServiceExecutionCount (least number of invocations is better)
                // Status (loaded is better)
                // LastUse (older is preferred)
                fileOperationProvider = currentFileOperationProviders.Where(opsProvider => opsProvider.Status != StatusType.LoadFailure)
                                                                     .OrderBy(opsProvider => opsProvider.QueuedServiceExecutionCount)
                                                                     .ThenBy(opsProvider => opsProvider.Status)
                                                                     .ThenBy(opsProvider => opsProvider.LastUse)
                                                                     .FirstOrDefault();

                if (fileOperationProvider == null)
                {
                    // This indicates that all operation providers are in LoadFailure
                    throw new Exception(Resource.ExecuteProviderServiceEx_ProviderNotAvailable);
                }

                if (fileOperationProvider.Status == StatusType.LoadFailure)
                {
                    // this should not happen because it has been excluded in the query above
                    throw fileOperationProvider.LoadFailureException;
                }

                // Raising the count before leaving the lock makes the next caller see this
                // instance as busier, so it picks another one when it can.
                fileOperationProvider.AdjustQueuedProviderServiceExecutionCount(FileOperationProvider.AdjustCount.Increment);
                fileOperationProvider.UpdateLastUse();
            }

            // Activates the instance if it is not Loaded. A LoadFailure or a failed activation
            // throws from here, before the action runs.
            RepairFileOperationProvider(fileOperationProvider);

            // Get FileService - It's service type must match services provided
            // by the provider cfgs
            var fileService = fileOperationProvider.GetFileService(t);

            // The instance has no service of this type, so the queued count is taken back and the
            // action is not run.
            if (fileService == null)
            {
                fileOperationProvider.AdjustQueuedProviderServiceExecutionCount(FileOperationProvider.AdjustCount.Decrement);
                return;
            }

            // Execute

            if (fileService.ThreadSafe)
            {
                try
                {
                    fileOperationProvider.AdjustActiveProviderServiceExecutionCount(FileOperationProvider.AdjustCount.Increment);
                    executeMethodAction(fileOperationProvider);
                }
                finally
                {
                    fileOperationProvider.AdjustQueuedProviderServiceExecutionCount(FileOperationProvider.AdjustCount.Decrement);
                    fileOperationProvider.AdjustActiveProviderServiceExecutionCount(FileOperationProvider.AdjustCount.Decrement);
                }
            }
            else
            {
                // Get Mutex Lock for OperationProviderType
                var namedLockKey = fileService.IdString;


                // Mutex lock means only 1 file op provider service of the same instance
                // will be executed at a time.
                var namedLock = _namedlocker.GetLock(namedLockKey);
                // The named lock object is locked first and then disposed after the call, still
                // inside the monitor.
                lock (namedLock)
                {
                    using (namedLock)
                    {
                        // Execute in lock
                        try
                        {
                            fileOperationProvider.AdjustActiveProviderServiceExecutionCount(FileOperationProvider.AdjustCount.Increment);
                            executeMethodAction(fileOperationProvider);
                        }
                        finally
                        {
                            fileOperationProvider.AdjustQueuedProviderServiceExecutionCount(FileOperationProvider.AdjustCount.Decrement);
                            fileOperationProvider.AdjustActiveProviderServiceExecutionCount(FileOperationProvider.AdjustCount.Decrement);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Puts a lock on the source file name around the other overload, so calls for the same
        /// file name run one at a time even when they target different providers or services.
        /// </summary>
        internal void ExecuteProviderServiceMethod(Type t, SourceFile srcFile, Guid operationProviderServiceId, Action<FileOperationProvider> executeMethodAction)
        {
            // lock using unique filename to avoid duplicated processing on the same file
            var namedLock = _namedlocker.GetLock(srcFile.Name);
            lock (namedLock)
            {
                using (namedLock)
                {
                    ExecuteProviderServiceMethod(t, operationProviderServiceId, executeMethodAction);
                }
            }
        }

        #region Execute Service Call handling retries and exception handling

        /// <summary>
        /// Wraps one service call. On an add-in remoting failure it marks the instance
        /// RemoteExCaught, repairs it, removes Operation.ExitProviderProcess from the caller's
        /// properties and retries once; a second failure is not retried. Every exception that
        /// leaves is wrapped in a ProviderException whose message puts the provider's display name
        /// at {0} and shifts the given arguments to {1} and onward.
        /// </summary>
        internal T RetryableServiceCall<T, S>(Type fileServiceInterfaceType, FileOperationProvider fileOperationProvider,
                Dictionary<string, string> serviceCallProperties, Func<S, T> action, string exceptionMessage, params object[] exceptionFormatArgs)
                where S : class
        {
            try
            {
                try
                {
                    // Get instance to call provider on
                    var fopInstance = fileOperationProvider.GetFileServiceInterface<S>(fileServiceInterfaceType);

                    // Execute service command
                    return action(fopInstance);
                }
                catch (Exception ex) when (_addInsExceptions.IsAddInRemotingException(ex))
                {
                    // For an AddIn process that has crashed, reattempt command execution in a new AddIn process for the serviceContract

                    // Set Status to Remote Exception Caught
                    try
                    {
                        // Because the status is no longer Loaded, RepairFileOperationProvider does
                        // not return early. It goes on to check the add-in process and activate
                        // the provider again when that process is gone or has changed.
                        fileOperationProvider.Status = StatusType.RemoteExCaught;

                        // Try to repair invalid fileOperationProvider proxy instance
                        RepairFileOperationProvider(fileOperationProvider);

                    }
                    catch (Exception ex2)
                    {
                        // A failed repair surfaces with the repair message and the remoting
                        // exception as its inner exception. The outer handler then wraps it again
                        // in a ProviderException.
                        throw new Exception(ex2.Message, ex);
                    }

                    // Remove flag to indicate it should NOT switch to a running instance
                    if (serviceCallProperties != null && serviceCallProperties.ContainsKey("Operation.ExitProviderProcess"))
                    {
                        serviceCallProperties.Remove("Operation.ExitProviderProcess");
                    }

                    // Re-execute service command
                    var fopInstance = fileOperationProvider.GetFileServiceInterface<S>(fileServiceInterfaceType);

                    return action(fopInstance);
                }


            }
            catch (Exception ex)
            {
                // For example, exceptionMessage "{0} failed on {1}" with the argument "a.txt" and
                // provider X gives "X failed on a.txt".
                var argumentsList = new List<object>(exceptionFormatArgs);
                argumentsList.Insert(0, fileOperationProvider.DisplayName);

                // A pipeline exception is replaced by its inner exception, so the provider's own
                // error becomes the ProviderException's inner exception.
                if (_addInsExceptions.IsPipelineException(ex))
                {
                    // Try to extract Provider Exception from the pipeline exception
                    ex = ex.InnerException;
                }

                throw new ProviderException(fileOperationProvider, typeof(S),
                    string.Format(CultureInfo.CurrentCulture, exceptionMessage, argumentsList.ToArray()), ex);
            }
        }


        #endregion

        #endregion

        #region Helpers

        /// <summary>
        /// Each accessor throws until SetConfigurationFuncs has run, so loading fails at once when
        /// the callbacks are missing.
        /// </summary>
        private Func<IEnumerable<ProviderProperty>, IEnumerable<ProviderProperty>> GetSavedCoreProperties =>
                _savedCorePropertiesFunc ?? throw new InvalidOperationException($"{nameof(GetSavedCoreProperties)} called before {nameof(SetConfigurationFuncs)}");

        private Func<FileOperationProviderConfiguration, FileOperationProviderConfiguration> GetSavedFileOperationProviderConfiguration =>
            _savedFileOperationProviderConfigurationFunc ?? throw new InvalidOperationException($"{nameof(GetSavedFileOperationProviderConfiguration)} called before {nameof(SetConfigurationFuncs)}");

        private Func<FileReferenceServiceConfiguration, FileReferenceServiceConfiguration> GetSavedFileReferenceServiceConfiguration =>
            _savedFileReferenceServiceConfigurationFunc ?? throw new InvalidOperationException($"{nameof(GetSavedFileReferenceServiceConfiguration)} called before {nameof(SetConfigurationFuncs)}");

        private Func<FilePropertyServiceConfiguration, FilePropertyServiceConfiguration> GetSavedFilePropertyServiceConfiguration =>
            _savedFilePropertyServiceConfigurationFunc ?? throw new InvalidOperationException($"{nameof(GetSavedFilePropertyServiceConfiguration)} called before {nameof(SetConfigurationFuncs)}");

        /// <summary>
        /// All four callbacks are required, and a later call replaces all of them.
        /// </summary>
        internal void SetConfigurationFuncs(Func<IEnumerable<ProviderProperty>, IEnumerable<ProviderProperty>> savedCoreProperties,
            Func<FileOperationProviderConfiguration, FileOperationProviderConfiguration> savedFileOperationProviderConfigurationFunc,
            Func<FileReferenceServiceConfiguration, FileReferenceServiceConfiguration > savedFileReferenceServiceConfigurationFunc,
            Func<FilePropertyServiceConfiguration, FilePropertyServiceConfiguration> savedFilePropertyServiceConfigurationFunc)
        {
            _savedCorePropertiesFunc = savedCoreProperties ?? throw new ArgumentNullException(nameof(savedCoreProperties));
            _savedFileOperationProviderConfigurationFunc = savedFileOperationProviderConfigurationFunc ?? throw new ArgumentNullException(nameof(savedFileOperationProviderConfigurationFunc));
            _savedFileReferenceServiceConfigurationFunc = savedFileReferenceServiceConfigurationFunc ?? throw new ArgumentNullException(nameof(savedFileReferenceServiceConfigurationFunc));
            _savedFilePropertyServiceConfigurationFunc = savedFilePropertyServiceConfigurationFunc ?? throw new ArgumentNullException(nameof(savedFilePropertyServiceConfigurationFunc));
        }

        #region Load

        /// <summary>
        /// Converts the provider properties to core form and passes them through the
        /// saved-properties callback; a null result leaves no core properties. Each returned
        /// property gets a mirror stored as its CommonUtilsProperty. The mirror list and the
        /// default-value list are built in step, so the default at index i belongs to the mirror at
        /// index i.
        /// </summary>
        private void LoadManagerProviderProperties()
        {
            LogMessageBeginAndEnd.Execute(() =>
            {
                /* During this section...
                   Get all Provider properties
                   Then:  Replace properties with previously saved properties + Create all properties for the CoreOperationManager process for the ProviderPropertyManager
                 */
                var currentProviderProperties = _providerProperties.ProviderProperties;
                var savedCoreProperties = GetSavedCoreProperties(currentProviderProperties.ToCoreProviderProperties());

                var providerPropertiesForCoreManager = new List<SDK.Common.ProviderProperty>();
                var providerPropertyDefaultValues = new List<string>();

                if (savedCoreProperties != null)
                {
                    foreach (var coreBindableProperty in savedCoreProperties)
                    {
                        // Create instance of CommonUtils Property for adding to Core Property Mgr
                        var commonUtilsProperty = new SDK.Common.ProviderProperty(coreBindableProperty.Property.Name, coreBindableProperty.Property.Id,
                            coreBindableProperty.Property.DataType, coreBindableProperty.Property.Description,
                            coreBindableProperty.Property.IsPublic, coreBindableProperty.Property.ReadOnly, coreBindableProperty.Property.DefaultValue,
                            new SDK.Common.ProviderPropertyResult(coreBindableProperty.Property.ResultPropertyName, coreBindableProperty.Property.ResultDataType, coreBindableProperty.Property.ResultIsGlobal));

                        // Store CU Property for Core Mgr reference
                        coreBindableProperty.CommonUtilsProperty = commonUtilsProperty;

                        // Add to list
                        providerPropertiesForCoreManager.Add(commonUtilsProperty);

                        // Add Default Value for Core Mgr to Provider Properity Manager
                        providerPropertyDefaultValues.Add(coreBindableProperty.Property.DefaultValue);

                        // Add Core Mgr Property to AllProviderProperties (this list grows with provider configurations - is later used to 
                        // ascertain which add-in provider cfgs contain which properties
                        // Update list if Provider Property does not exist in the previously provided core properties
                        if (!_allProviderProperties.Contains(coreBindableProperty))
                            _allProviderProperties.Add(coreBindableProperty);
                    }
                }
                // Replaces the empty manager created at construction. GetProviderPropertyValue and
                // UpdateProviderProperty use this one from now on.
                _providerPropsMgr = new ProviderPropertyManager(providerPropertiesForCoreManager, providerPropertyDefaultValues);
            }, nameof(LoadManagerProviderProperties));
        }

        /// <summary>
        /// Merges service properties into an operation's list. A property not yet known is added to
        /// both lists. A known one is added as the shared instance from _allProviderProperties,
        /// unless the list already contains an equal property.
        /// </summary>
        private void ExtractProviderProperties(IEnumerable<ProviderProperty> referenceProps, ref List<ProviderProperty> operationsProperties)
        {
            foreach (var property in referenceProps)
            {
                var indexOfProvProperty = _allProviderProperties.IndexOf(property);
                if (indexOfProvProperty < 0)
                {
                    _allProviderProperties.Add(property);
                    operationsProperties.Add(property);
                }
                else if (!operationsProperties.Contains(property))
                {
                    operationsProperties.Add(_allProviderProperties[indexOfProvProperty]);
                }
            }
        }

        /// <summary>
        /// Works in two phases. First, each configuration token is activated in its own add-in
        /// process; null, duplicate-id and failing activations are logged and skipped, with the
        /// first id winning. The reference and property service configurations are merged with
        /// saved values and registered by type and by service id. Then each configuration's
        /// properties are swapped for the shared instances and stored per service id. A failing
        /// FindAddIns is logged and yields no configurations.
        /// </summary>
        private Dictionary<Guid, FileOperationProviderConfiguration> LoadFileOperationProviderConfigurations()
        {
            var availableFileOperationsProviderConfigurations = new Dictionary<Guid, FileOperationProviderConfiguration>();
            LogMessageBeginAndEnd.Execute(() =>
            {
                /* Get Tokens for AddIn classes that implement IFileOperationProviderConfiguration.
                   AddInStore allows access to "operation providers"
                   ---
                   In this foreach loop we fetch configurations for each provider.
                 */
                var availableCfgTokens = new List<IAddInToken>();
                try
                {
                    availableCfgTokens = AddInStore.FindAddIns(typeof(IFileOperationProviderConfiguration)).ToList();
                }
                catch (Exception ex)
                {
                    JalvirexRollingLog.Instance.LogError(ex.ToString());
                }

                foreach (var token in availableCfgTokens)
                {
                    IFileOperationProviderConfiguration cfgInstance;

                    // Opens a fresh process for each configuration. It is only tracked here and is
                    // shut down with its batch.
                    var addInProcessForConfiguration = CreateAddInProcessForConfiguration();

                    // store these for access after converting cfgInstance into FileOperationProviderConfiguration object
                    var logprops = new Dictionary<string, object>();
                    FileOperationProviderConfiguration cfg;
                    try
                    {
                        logprops.Add("Name", token.Name);

#pragma warning disable CS0618 // Type or member is obsolete
                        cfgInstance = null;
                        LogMessageBeginAndEnd.Execute(() =>
                        {
                            cfgInstance = token.Activate<IFileOperationProviderConfiguration>(addInProcessForConfiguration);
                        }, $"{nameof(IFileOperationProviderConfiguration)} Activate: {token.Name}");
#pragma warning restore CS0618 // Type or member is obsolete

                        if (cfgInstance == null)
                        {
                            JalvirexRollingLog.Instance.LogError($"Configuration Instance {token.Name} failed to initialize!");
                            continue;
                        }

                        if (availableFileOperationsProviderConfigurations.ContainsKey(cfgInstance.UniqueId))
                        {
                            JalvirexRollingLog.Instance.LogError($"Duplicate File Operation Provider Cfg id found: {cfgInstance.UniqueId}");
                            continue;
                        }
                        else
                        {
                            // Create FileOperationProviderCfg
                            // (the provider's cfg instance with provider properties)
                            cfg = GetSavedFileOperationProviderConfiguration(new FileOperationProviderConfiguration(cfgInstance));

                            logprops.Add("Id", cfg.Id.ToString());

                            // Get File Reference Service Cfgs
                            var frsSvcCfg = cfgInstance.FileReferenceServiceConfiguration;
                            if (frsSvcCfg != null)
                            {
                                var fileOperationProviderCfgId = cfg.Id;
                                var fileOperationProviderCfgIdString = cfg.DisplayName;
                                var frsCfg = new FileReferenceServiceConfiguration(_fileOperationProviderTypes.FileReferenceServiceCfgType, cfg,
                                    fileOperationProviderCfgId, fileOperationProviderCfgIdString, frsSvcCfg);
                                var savedFrsCfg = GetSavedFileReferenceServiceConfiguration(frsCfg);
                                cfg.FileReferenceServiceCfg = savedFrsCfg;

                                // Store FileOperationProviderCfg based on FRS Type
                                var frsType = savedFrsCfg.FileServiceConfigurationType;
                                // Register FileReferenceService cfgs by type so that the right cfg is pulled later
                                var fileOperationProviderServiceCfgs = _fileService_type_to_cfgs.GetOrAdd(frsType,
                                    _ => { return new ConcurrentBag<FileServiceConfiguration>(); });
                                fileOperationProviderServiceCfgs.Add(savedFrsCfg);
                                // TryAdd keeps the first configuration for a service id, but later
                                // ones with the same id are still added to the by-type bag.
                                _fileOperationProviderServiceId_to_serviceCfg.TryAdd(savedFrsCfg.ServiceId, savedFrsCfg);

                                logprops.Add("RefCfg", "True");
                            }

                            // Get File Property Service Cfgs
                            var fpSvcCfg = cfgInstance.FilePropertyServiceConfiguration;
                            if (fpSvcCfg != null)
                            {
                                var fileOperationProviderCfgId = cfg.Id;
                                var fileOperationProviderCfgIdString = cfg.DisplayName;
                                var fpCfg = new FilePropertyServiceConfiguration(_fileOperationProviderTypes.FilePropertyServiceCfgType, cfg,
                                    fileOperationProviderCfgId, fileOperationProviderCfgIdString, fpSvcCfg);
                                var savedFpCfg = GetSavedFilePropertyServiceConfiguration(fpCfg);
                                cfg.FilePropertyServiceCfg = savedFpCfg;

                                // Store FileOperationProviderCfg based on FP Type
                                var fpType = savedFpCfg.FileServiceConfigurationType;
                                var fileOperationProviderServiceCfgs = _fileService_type_to_cfgs.GetOrAdd(fpType,
                                    _ => { return new ConcurrentBag<FileServiceConfiguration>(); });
                                fileOperationProviderServiceCfgs.Add(savedFpCfg);
                                _fileOperationProviderServiceId_to_serviceCfg.TryAdd(savedFpCfg.ServiceId, savedFpCfg);

                                logprops.Add("PropCfg", "True");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        var msg = ex.ToString();
                        JalvirexRollingLog.Instance.LogError(msg);
                        // Shuts down every configuration process opened so far, not just this one,
                        // so the next token starts a new batch.
                        ShutdownAddInProcessesForConfigurations();
                        continue;
                    }

                    // Only the branch that built a configuration reaches here; the null and
                    // duplicate cases left through continue.
                    availableFileOperationsProviderConfigurations.Add(cfg.Id, cfg);

                    JalvirexRollingLog.Instance.LogInformation($"{nameof(IFileOperationProviderConfiguration)} created: {token.Name}", logprops);
                }

                // Shuts down the processes of the remaining tokens here, including those whose
                // activation gave null or a duplicate id.
                ShutdownAddInProcessesForConfigurations();

                foreach (var cfgPair in availableFileOperationsProviderConfigurations)
                {
                    var cfg = cfgPair.Value;
                    // Takes a copy of the configuration's properties; this copy becomes the list
                    // stored for the provider's services.
                    var fpPropertiesOfCfg = cfg.Properties.ToList();

                    // to avoid static property deserialization problem, reassign provider properties which are managed in the CoreOperationManger statically.
                    for (var i = fpPropertiesOfCfg.Count - 1; i >= 0; i--)
                    {
                        // The loop runs backward, but order does not matter: each entry is either
                        // replaced in place by the shared instance or registered as a new shared
                        // instance.
                        var prop = fpPropertiesOfCfg[i];
                        var providerPropertiesIndex = _allProviderProperties.IndexOf(prop);
                        if (providerPropertiesIndex < 0)
                        {
                            _allProviderProperties.Add(prop);
                        }
                        else
                        {
                            fpPropertiesOfCfg[i] = _allProviderProperties[providerPropertiesIndex];
                        }
                    }

                    // Access FileReferenceServiceCfg or FilePropertyServiceCfg - pull service properties into 
                    // provider configs, keyed by a combination of provider id & fileservice type

                    // Provider cfgs used for dispatching provider properties to file service instances.

                    // FileReferenceServiceCfg

                    var fileReferenceServiceCfg = cfg.FileReferenceServiceCfg;
                    if (fileReferenceServiceCfg != null)
                    {
                        var frsProperties = fileReferenceServiceCfg.Properties;
                        ExtractProviderProperties(frsProperties, ref fpPropertiesOfCfg);
                        // The same list object is stored for both services and then extended, so
                        // both see all of it. For example, provider properties {A}, reference
                        // properties {B} and property-service properties {C} leave both service
                        // ids mapped to [A, B, C].
                        _fileOperationProviderServiceId_to_properties[fileReferenceServiceCfg.ServiceId] = fpPropertiesOfCfg;
                    }

                    // FilePropertyServiceCfg
                    var filePropertyServiceCfg = cfg.FilePropertyServiceCfg;
                    if (filePropertyServiceCfg != null)
                    {
                        var fpsProperties = filePropertyServiceCfg.Properties;
                        ExtractProviderProperties(fpsProperties, ref fpPropertiesOfCfg);
                        _fileOperationProviderServiceId_to_properties[filePropertyServiceCfg.ServiceId] = fpPropertiesOfCfg;
                    }

                }
            }, nameof(LoadFileOperationProviderConfigurations));

            return availableFileOperationsProviderConfigurations;
        }

        /// <summary>
        /// Tracked so that ShutdownAddInProcessesForConfigurations can shut it down with the rest
        /// of its batch.
        /// </summary>
        private IAddInProcess CreateAddInProcessForConfiguration()
        {
            // Create a separate addInProcess (not wrapped in a provider) for activating one configuration.
            var addInProcess = _addInProcessFactory.Create();
            _AddInProcessesForConfigurations.Add(addInProcess);
            return addInProcess;
        }

        /// <summary>
        /// The list is copied and cleared before the task starts, so processes created after this
        /// call belong to the next batch, and callers do not wait for the shutdown.
        /// </summary>
        private void ShutdownAddInProcessesForConfigurations()
        {
            // Make a local copy of the Add-In Processes that were used to get configurations
            var addInProcessesToShutdown = new List<IAddInProcess>(_AddInProcessesForConfigurations);
            // Clear the AddInProcessesForConfigurations
            _AddInProcessesForConfigurations.Clear();
            // Shut down the Add-In Processes
            Task.Run(() =>
            {
                try
                {
                    // Actually shut down the Add-In Processes asynchronously to minimize startup times.
                    foreach (var addInProcess in addInProcessesToShutdown)
                        addInProcess.Shutdown();
                }
                catch { /* This is fire-and-forget - so failures to clean up here will not be reported */ }
            });
        }

        /// <summary>
        /// Keeps the tokens whose UniqueId parses as a GUID that has a configuration; a later token
        /// with the same id replaces an earlier one. Neither new Guid, which throws on text that is
        /// not a GUID, nor a failing FindAddIns is caught in this method.
        /// </summary>
        private void LoadFileOperationProviderTokens()
        {
            LogMessageBeginAndEnd.Execute(() =>
            {
                foreach (var token in AddInStore.FindAddIns(typeof(IFileOperationProvider))
                    .ToList())
                {
                    var logprops = new Dictionary<string, object>
                    {
                        { "Name", token.Name }
                    };
                    var tokenaddinUid = token.UniqueId;

                    if (tokenaddinUid != null)
                    {
                        logprops.Add("id", tokenaddinUid);

                        var id = new Guid(tokenaddinUid);

                        // Make sure we have a configuration available for this provider
                        if (_availableFileOperationProvider_id_to_Cfg.ContainsKey(id))
                        {
                            _availableFileOperationProvider_id_to_Tokens[id] = token;

                            JalvirexRollingLog.Instance.LogInformation($"{nameof(IFileOperationProvider)} Token created: {token.Name}", logprops);
                        }
                        else
                        {
                            const string msg = "IFileOperationProvider Token found without a matching/known file operation provider configuration";
                            JalvirexRollingLog.Instance.LogError(msg, logprops);
                        }

                    }
                    else
                    {
                        const string msg = "IFileOperationProvider Token found without a uniqueid";
                        JalvirexRollingLog.Instance.LogError(msg, logprops);
                    }
                }
            }, nameof(LoadFileOperationProviderTokens), string.Empty);
        }

        /// <summary>
        /// Each configuration is created on its own thread-pool task, and all tasks write into one
        /// shared concurrent dictionary. A failure is logged per provider, so it does not stop the
        /// others. The method blocks until every task ends, then returns the dictionary for the
        /// caller to install as the pool.
        /// </summary>
        private ConcurrentDictionary<Guid, ConcurrentBag<FileOperationProvider>> CreateFileOperationProviderInstances()
        {
            ConcurrentDictionary<Guid, ConcurrentBag<FileOperationProvider>> fileOperationProviderInstances = new ConcurrentDictionary<Guid, ConcurrentBag<FileOperationProvider>>();

            LogMessageBeginAndEnd.Execute(() =>
            {
                var tasks = new List<Task>();

                // for each configuration available
                foreach (var fileOperationProviderCfg in _availableFileOperationProvider_id_to_Cfg.Values)
                {
                    /* Create new task to create instance of fop
                       CreateFileOperationProviderInstance() protects itself for thread safety...
                       in a task so that all instances can be created asynchroneous to each other
                       We wait for all of them to be finished later.
    
                       Check if enabled, then check if provider token exists and get it
                       Create FileOperationProvider instance and load it
                     */
                    tasks.Add(Task.Run(() =>
                    {
                        try
                        {
                            CreateFileOperationProviderInstance(fileOperationProviderCfg, fileOperationProviderInstances);
                        }
                        catch (Exception ex)
                        {
                            JalvirexRollingLog.Instance.LogError(ex.ToString());
                        }
                    }));
                }

                // Wait for all Provider instances to load
                Task.WhenAll(tasks).Wait();
            }, nameof(CreateFileOperationProviderInstances), string.Empty);

            return fileOperationProviderInstances;
        }

        /// <summary>
        /// Disabled providers get no pool entry, which is what lets UpdateProviderEnabled create
        /// one later. A missing token throws. Instances load now when loading is forced or the
        /// provider is not load-on-demand. A configured count below 1 becomes 1, so 0 gives 1 and 3
        /// gives 3.
        /// </summary>
        private void CreateFileOperationProviderInstance(FileOperationProviderConfiguration fileOperationProviderCfg,
                ConcurrentDictionary<Guid, ConcurrentBag<FileOperationProvider>> fileOperationProviderInstances)
        {
            // This is our log's key-value pair
            // This is used to associate the calls to our logs to a given FileOperationProvider instance
            var logProps = new Dictionary<string, object>
            {
                { "Id", fileOperationProviderCfg.Id },
                { "Name", fileOperationProviderCfg.DisplayName }
            };

            LogMessageBeginAndEnd.Execute(() =>
            {
                // Validate FileOperationProviderCfg is enabled
                if (fileOperationProviderCfg.Enabled.Value != EnabledStatus.True)
                    return;


                // Get FileOperationProviderToken
                /* Previously when we loaded the FileOperationProviderToken, we laddered UID keys to Token values
                   If this fails, we then that there is no matching fop, as we only load FileOperationProviderTokens
                   in a context where the UID we established keys them to is present.
                 */
                var token = _availableFileOperationProvider_id_to_Tokens.Where(availableProvider =>
                                        availableProvider.Key.Equals(fileOperationProviderCfg.Id)).Select(availableProvider =>
                                        availableProvider.Value)
                            .FirstOrDefault();

                if (token == null)
                {
                    JalvirexRollingLog.Instance.LogError($"Add In Token not found. Id = {fileOperationProviderCfg.Id}", logProps);
                    throw new Exception(string.Format(Resource.FileOperationProviderInstanceEx_AddInTokenNotFound, fileOperationProviderCfg.Id));
                }

                var shouldLoadProvider = Settings.ForceInitialLoadOfAllProviders || !fileOperationProviderCfg.LoadOnDemand.Value;
                var instances = fileOperationProviderCfg.Instances.Value < 1 ? 1 : fileOperationProviderCfg.Instances.Value;
                JalvirexRollingLog.Instance.LogInformation($"Configured instances to create: {instances} ({fileOperationProviderCfg.DisplayName})", logProps);

                CreateFopInstance(fileOperationProviderCfg, fileOperationProviderInstances, logProps, token, shouldLoadProvider, instances);

            }, $"{nameof(CreateFileOperationProviderInstances)} Provider={fileOperationProviderCfg.DisplayName}",
            string.Empty, logProps);
        }

        /// <summary>
        /// Creates one instance per count, each with its own new add-in process. When loading, the
        /// provider is activated and initialized with a context whose custom configuration path is
        /// the configured location joined with the token name. Otherwise the provider is wrapped
        /// without activation. An activation that returns null throws, and instances created
        /// earlier in the loop stay in the pool.
        /// </summary>
        private void CreateFopInstance(FileOperationProviderConfiguration fileOperationProviderCfg, ConcurrentDictionary<Guid, ConcurrentBag<FileOperationProvider>>
            fileOperationProviderInstances, Dictionary<string, object> logProps, IAddInToken token, bool loadProvider, int instances)
        {
            for (int i = 0; i < instances; i++)
            {
                // Create new AddInProcess  
                var addinProc = _addInProcessFactory.Create();
                IFileOperationProvider iFileOperationProviderInstance = null;
                // Activate/initialize/load FileOperationProvider in a process
                if (loadProvider)
                {
                    var processesType = fileOperationProviderCfg.Processes.Value;
                    //in case of SupportProcessTypeSingle use already created and stored IAddInProcess
                    if (SupportProcessTypeSingle && processesType == ProcessesType.Single &&
                            fileOperationProviderInstances.TryGetValue(fileOperationProviderCfg.Id, out var runningInstances)
                            && runningInstances.Any())
                    {
                        addinProc = runningInstances.First().CurrentAddInProcess;
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    LogMessageBeginAndEnd.Execute(() =>
                    {
                        iFileOperationProviderInstance = token.Activate<IFileOperationProvider>(addinProc);

                        if (iFileOperationProviderInstance != null)
                        {
                            // Create Initialization Context
                            var pluginName = token.Name;
                            var coreLogger = new CoreLogger(Category.CallFileOperationProvider, Category.FileOperationProvider, pluginName);

                            var customConfigurationFilepath = Path.Combine(Settings.JalvirexProvidersCustomConfigurationFileLocation, pluginName);

                            var initializationContext = _initializationContextFactory.Create(customConfigurationFilepath, coreLogger);

                            // Initialize the provider
                            iFileOperationProviderInstance.Initialize(initializationContext);
                        }
                    }, "IFileOperationProvider Activate: " + token.Name, string.Empty, logProps);
#pragma warning restore CS0618 // Type or member is obsolete

                    if (iFileOperationProviderInstance == null)
                    {
                        JalvirexRollingLog.Instance.LogError($"IFileOperationProvider failed to Activate. Id={fileOperationProviderCfg.Id}", logProps);

                        throw new Exception(string.Format(Resource.CreateFileOperationProviderInstanceError_ActivateFailed, fileOperationProviderCfg.Id));
                    }
                }

                // Create instance (uses factory method internally)
                var fop = new FileOperationProvider(_addInProcessFactory, fileOperationProviderCfg, iFileOperationProviderInstance, addinProc,
                                                    _fileOperationProviderTypes, 
                                                    this);

                // Register provider file services by type
                foreach (var fileService in fop.GetFileServices())
                {
                    // Each service gets the property list stored for its service id and is
                    // registered under every property in that list, so UpdateProviderProperty can
                    // reach it. A SetProperties failure is logged and passed to
                    // UnloadAndDisableRepair, yet the instance is still added to the pool.
                    try
                    {
                        // Associate fileservice with provider props

                        if (_fileOperationProviderServiceId_to_properties.TryGetValue(fileService.OperationProviderServiceId,
                                        out var propertiesForFileOperationProviderInstance))
                        {
                            LogMessageBeginAndEnd.Execute(() =>
                            {
                                fileService.SetProperties(propertiesForFileOperationProviderInstance);

                            }, $"{nameof(IFileOperationProvider)} SetProperties: {fop.DisplayName}", string.Empty, logProps);

                            // Map each provider property to the file services that use it
                            foreach (var providerProperty in propertiesForFileOperationProviderInstance)
                            {
                                var cacheMapForPropertyServices =
                                    _property_to_services.GetOrAdd(providerProperty,
                                        key => new ConcurrentDictionary<Guid, FileService>());

                                cacheMapForPropertyServices[fileService.Id] = fileService;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        JalvirexRollingLog.Instance.LogError(new Exception($"{nameof(IFileOperationProvider)} SetProperties failure on Load.", ex),
                            logProps);

                        fop.UnloadAndDisableRepair(new Exception(Resource.FileOperationProviderInstanceError_SetPropertiesFailureOnLoad, ex));
                    }
                }

                // A LoadFailure status left by that handling is kept. Otherwise the status shows
                // whether the provider was activated.
                if (fop.Status != StatusType.LoadFailure)
                {
                    fop.Status = loadProvider ? StatusType.Loaded : StatusType.NotLoaded;
                }
                // Add instance for cfg to track available operation providers
                fileOperationProviderInstances.GetOrAdd(fileOperationProviderCfg.Id, _ =>
                                                                                            {
                                                                                                return new ConcurrentBag<FileOperationProvider>();
                                                                                            }).Add(fop);
            }
        }

        #endregion

        #region RepairFileOperationProviderInstance


        /// <summary>
        /// Called from RepairFileOperationProvider under the provider's named lock. A disabled
        /// provider returns unchanged. Otherwise the status is Loading until the end, and the
        /// provider is activated again only when its current process id differs from the last one
        /// or is -1; in every other successful case it is just marked Loaded. A missing token or a
        /// null activation sets NotLoaded and throws, so a later call tries again.
        /// </summary>
        private void RepairFileOperationProviderInstance(FileOperationProvider fileOperationProvider)
        {
            if (fileOperationProvider.ProviderCfg.Enabled.Value != EnabledStatus.True)
            {
                return;
            }
            // Mark as loading while initializing possibly a replacement provider assembly...
            fileOperationProvider.Status = StatusType.Loading;

            // This is the provider cfg - retrieved from the running provider so that we can repair it...
            var fileOperationProviderInstanceCfg = fileOperationProvider.ProviderCfg;
            var logProps = new Dictionary<string, object>
            {
                { "Id", fileOperationProviderInstanceCfg.Id },
                { "Name", fileOperationProviderInstanceCfg.DisplayName }
            };

            LogMessageBeginAndEnd.Execute(() =>
            {
                var token = _availableFileOperationProvider_id_to_Tokens.Where(availableProvider =>
                                            availableProvider.Key.Equals(fileOperationProviderInstanceCfg.Id)).Select(availableProvider =>
                                            availableProvider.Value)
                                .FirstOrDefault();

                if (token == null)
                {
                    JalvirexRollingLog.Instance.LogError($"Add In Token not found. Id = {fileOperationProviderInstanceCfg.Id}", logProps);
                    fileOperationProvider.Status = StatusType.NotLoaded;
                    throw new Exception(string.Format(Resource.FileOperationProviderInstanceEx_AddInTokenNotFound, fileOperationProviderInstanceCfg.Id));
                }

                IAddInProcess addinProc = fileOperationProvider.CurrentAddInProcess;
                // LastAddInProcess is compared with the current process: a disposed or changed process
                // means the provider has to be activated again
                var lastAddInProc = fileOperationProvider.LastAddInProcess;

                if (addinProc.ProcessId != lastAddInProc.ProcessId || addinProc.ProcessId == -1)
                {
                    // Activate AddInProcess in our added AddIn process
                    IFileOperationProvider iFileOperationProviderInstance = null;
#pragma warning disable CS0618 // Type or member is obsolete
                    LogMessageBeginAndEnd.Execute(() =>
                    {
                        iFileOperationProviderInstance = token.Activate<IFileOperationProvider>(addinProc);

                        if (iFileOperationProviderInstance != null)
                        {
                            // Create Initialization Context
                            var pluginName = token.Name;
                            var coreLogger = new CoreLogger(Category.CallFileOperationProvider, Category.FileOperationProvider, pluginName);

                            var customConfigurationFilepath = Path.Combine(Autodesk.Common.Exceptions.ExceptionUtils.GetNonNullOrThrow(Settings.JalvirexProvidersCustomConfigurationFileLocation, nameof(Settings.JalvirexProvidersCustomConfigurationFileLocation), nameof(RepairFileOperationProviderInstance)), pluginName);

                            var initializationContext = _initializationContextFactory.Create(customConfigurationFilepath, coreLogger);

                            // Initialize the provider
                            iFileOperationProviderInstance.Initialize(initializationContext);
                        }
                    }, $"IFileOperationProvider Activate: {token.Name}", string.Empty, logProps);
#pragma warning restore CS0618 // Type or member is obsolete

                    if (iFileOperationProviderInstance == null)
                    {
                        JalvirexRollingLog.Instance.LogError($"IFileOperationProvider failed to Activate. Id = {fileOperationProviderInstanceCfg.Id}", logProps);

                        fileOperationProvider.Status = StatusType.NotLoaded;

                        throw new Exception(string.Format(Resource.RepairFileOperationProviderInstanceEx_ProviderFailedToActivate, fileOperationProviderInstanceCfg.Id));
                    }

                    // The wrapper is reinitialized with the new process and provider first.
                    // Properties are then applied again, and services are registered again by Id.
                    fileOperationProvider.Initialize(addinProc, iFileOperationProviderInstance);

                    foreach (var fileService in fileOperationProvider.GetFileServices())
                    {
                        try
                        {
                            if (_fileOperationProviderServiceId_to_properties.TryGetValue(fileService.OperationProviderServiceId,
                                out var propertiesForFileOperationProviderInstance))
                            {
                                LogMessageBeginAndEnd.Execute(() =>
                                {
                                    fileService.SetProperties(propertiesForFileOperationProviderInstance);
                                }, $"IFileOperationProvider SetProperties: {fileOperationProviderInstanceCfg.DisplayName}", string.Empty, logProps);

                                foreach (var provProperty in propertiesForFileOperationProviderInstance)
                                {
                                    var cacheMapForPropertyServices =
                                        _property_to_services.GetOrAdd(provProperty, key => new ConcurrentDictionary<Guid, FileService>());

                                    cacheMapForPropertyServices[fileService.Id] = fileService;

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            JalvirexRollingLog.Instance.LogError(new Exception($"IFileOperationProvider SetProperties failure on Load.", ex),
                            logProps);

                            fileOperationProvider.UnloadAndDisableRepair(new Exception(Resource.FileOperationProviderInstanceError_SetPropertiesFailureOnLoad,
                                ex));

                            // Unlike at first load, a SetProperties failure here throws, which
                            // stops the repair and the service call that asked for it.
                            throw fileOperationProvider.LoadFailureException;
                        }
                    }
                }
                fileOperationProvider.Status = StatusType.Loaded;
            }, $"{nameof(RepairFileOperationProviderInstance)} Provider={fileOperationProviderInstanceCfg.DisplayName}",
            string.Empty, logProps);
        }

        #endregion

        #region RepairFileOperationProvider

        /// <summary>
        /// Runs one at a time per ProviderKey. LoadFailure throws the stored exception, and Loaded
        /// returns at once. Otherwise the current add-in process id is looked for among the running
        /// processes. When the id is -1 or found, the proxy is unloaded. When that holds or the id
        /// differs from the last process, the instance is repaired. If neither holds, the instance
        /// is left as it is.
        /// </summary>
        private void RepairFileOperationProvider(FileOperationProvider fileOperationProvider)
        {

            var opsProviderProcessId = fileOperationProvider.LastAddInProcess.ProcessId;

            var providerKey = fileOperationProvider.ProviderKey;

            var namedLock = _namedlocker.GetLock(providerKey);
            lock (namedLock)
            {
                using (namedLock)
                {
                    if (fileOperationProvider.Status == StatusType.LoadFailure)
                    {
                        // Fail trying to repair by throwing LoadFailureException...
                        throw fileOperationProvider.LoadFailureException;
                    }

                    if (fileOperationProvider.Status == StatusType.Loaded)
                    {
                        // Return without trying to repair if loaded...
                        return;
                    }
                    // Process.GetProcesses lists every process on the machine; this check runs
                    // only for instances that are not Loaded.
                    var ps = Process.GetProcesses();
                    var processFound =
                        (from process in ps where process.Id == fileOperationProvider.CurrentAddInProcess.ProcessId select process).Any();
                    var outAddInProc = fileOperationProvider.CurrentAddInProcess.ProcessId == -1 || processFound;

                    // If the process is different from the last recorded process then refresh the proxy
                    var subPro = fileOperationProvider.LastAddInProcess.ProcessId != fileOperationProvider.CurrentAddInProcess.ProcessId;

                    if (outAddInProc)
                    {
                        // Unload the proxy
                        fileOperationProvider.Unload();
                    }

                    if (outAddInProc || subPro)
                    {
                        RepairFileOperationProviderInstance(fileOperationProvider);
                    }
                }
            }
        }
        #endregion

        #region CheckForInactiveProviders 

        /// <summary>
        /// Runs on the timer thread every half minute and does nothing until initialization has
        /// reached Success or Warning. The whole sweep holds CheckForInactiveLock. Instances in the
        /// active pools are unloaded selectively; idle filtered-out instances are unloaded and
        /// dropped.
        /// </summary>
        private void CheckForInactiveProviders(object sender, ElapsedEventArgs e)
        {
            if ((InitializationStatus != InitializationStatus.Success) && (InitializationStatus != InitializationStatus.Warning))
            {
                return;
            }

            var now = DateTime.UtcNow;

            lock (CoreOperationManager.CheckForInactiveLock)
            {
                foreach (var item in _fileOperationProvider_id_to_instances)
                {
                    if ((item.Value != null) && item.Value.Any())
                    {
                        // The first instance's configuration stands for the whole pool, since
                        // every instance of a provider id is built from the same configuration.
                        var fopInfo = item.Value.First();
                        var cfg = fopInfo.ProviderCfg;

                        var unloadAfterMinutesofInactivity = cfg.UnloadAfterMinutesofInactivity.Value;

                        // determine if this provider can be unloaded if inactive - load on demand
                        if (!cfg.LoadOnDemand.Value)
                            continue;

                        // ignore if the option didn't say to unload - unloadAfterMinutesofInactivity == 0 - meaning immortal
                        //        or merely disabled - cfg.Enabled.Value != EnabledStatus.True  ---> Unload all of these...
                        if ((unloadAfterMinutesofInactivity >= 1) || (cfg.Enabled.Value != EnabledStatus.True))
                        {
                            // An instance qualifies in any of three cases. It has been idle for at
                            // least the limit with no active call and is Loaded or LoadFailure. It
                            // has no active call and its provider is disabled. Or it has neither
                            // service enabled, which applies even during a call. For example, with
                            // a 10-minute limit, a Loaded instance last used 12 minutes ago with
                            // no active call is unloaded. Providers that are not load-on-demand
                            // are never swept, even when disabled.
                            var items = item.Value.Where(x =>
                            {
                                if ((now - x.LastUse).TotalMinutes >= unloadAfterMinutesofInactivity &&
                                    x.ActiveServiceExecutionCount == 0 &&
                                    (x.Status == StatusType.Loaded || x.Status == StatusType.LoadFailure))
                                {
                                    return true;
                                }

                                if (x.ActiveServiceExecutionCount == 0 && x.ProviderCfg.Enabled.Value != EnabledStatus.True)
                                {
                                    return true;
                                }

                                return (x.ProviderCfg.FileReferenceServiceCfg == null ||
                                        x.ProviderCfg.FileReferenceServiceCfg.Enabled.Value != EnabledStatus.True) &&
                                       (x.ProviderCfg.FilePropertyServiceCfg == null ||
                                        x.ProviderCfg.FilePropertyServiceCfg.Enabled.Value != EnabledStatus.True);
                            });

                            // The unloaded instances remain in the pool.
                            UnloadFileOperationProviderInstance(item, items);
                        }
                    }
                }

                foreach (var item in _fileOperationProvider_id_to_filteredOutInstances)
                {
                    var filteredoutfopInfos = item.Value;
                    if (filteredoutfopInfos != null && filteredoutfopInfos.Any())
                    {
                        var idleInstances = new List<FileOperationProvider>();
                        var busyInstances = new List<FileOperationProvider>();
                        // The bag is drained so each instance is checked once. Busy ones are put
                        // back after the idle ones are unloaded. Idle ones are not put back, so a
                        // later UpdateInstances creates new instances instead of reusing them.
                        while (filteredoutfopInfos.TryTake(out var instance))
                        {
                            if (instance.ActiveServiceExecutionCount > 0)
                            {
                                busyInstances.Add(instance);
                            }
                            else
                            {
                                idleInstances.Add(instance);
                            }
                        }

                        UnloadFileOperationProviderInstance(item, idleInstances);

                        foreach (var busyInstance in busyInstances)
                        {
                            filteredoutfopInfos.Add(busyInstance);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The null-conditional reads turn a null instance into a dictionary of nulls instead of
        /// throwing.
        /// </summary>
        private static Dictionary<string, object> GetLoggingPropsFromFileOperationProvider(FileOperationProvider fop)
        {
            return new Dictionary<string, object>
            {
                {"ProcessId", fop?.CurrentAddInProcess?.ProcessId},
                {"Name", fop?.DisplayName},
                {"Status", fop?.Status},
                {"LastUse", fop?.LastUse},
                {"ActiveServiceExecutionCount", fop?.ActiveServiceExecutionCount},
                {"ClassId", fop?.ClassId},
                {"IdString", fop?.IdString}
            };
        }

        /// <summary>
        /// With SupportProcessTypeSingle false, only the given instances are unloaded; the
        /// single-process branch would unload the provider's whole pool. Every log entry names the
        /// first instance, while its properties describe the instance being unloaded.
        /// </summary>
        private static void UnloadFileOperationProviderInstance(KeyValuePair<Guid, ConcurrentBag<FileOperationProvider>> item, IEnumerable<FileOperationProvider> fOpsProviders)
        {
            if (!fOpsProviders.Any())
            {
                return;
            }
            // Single-Process providers are unloaded all together
            var fop = fOpsProviders.First();
            var providerProcessType = fop.ProviderCfg.Processes.Value;

            IEnumerable<FileOperationProvider> providersToUnload;
            if (providerProcessType != ProcessesType.Single || SupportProcessTypeSingle == false)
            {
                // Multi-Process
                providersToUnload = fOpsProviders;
            }
            else
            {
                // Single-Process
                var _fOpsProvider = item.Value;
                providersToUnload = _fOpsProvider;
            }

            foreach (var _fop in providersToUnload)
            {
                var logProps = GetLoggingPropsFromFileOperationProvider(_fop);
                logProps.Add("ProcessType", providerProcessType.ToString());

                JalvirexRollingLog.Instance.LogInformation("UnloadFileOperationProviderInstance on " + fop?.DisplayName,
                        logProps);

                _fop.Unload();
            }
        }

        #endregion
        #endregion


        /// <summary>
        /// Handles the static FileOperationProvider event. In each property's map it replaces
        /// stored services with the passed ones of the same Id, but only where that Id is already
        /// mapped; no new mapping is added. For example, a new service with Id X that is mapped
        /// under P1 and P2 replaces both entries.
        /// </summary>
        private void UpdatePropertyToServiceMap(List<FileService> fileServices)
        {
            if (fileServices == null)
                return;

            foreach (var servicesDict in _property_to_services.Values)
            {
                // if fileService is part of the values then update it
                foreach (var fs in fileServices)
                {
                    if (servicesDict.Keys.Any(s => s.Equals(fs.Id)))
                        servicesDict[fs.Id] = fs;
                }
            }
        }
    }
}
