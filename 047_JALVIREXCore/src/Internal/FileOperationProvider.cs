/*
 * Represents one loaded file operation provider: its add-in process, its provider object and the
 * file services it exposes, which are rebuilt on every Initialize. Last-use times and current
 * add-in processes live in dictionaries on the CoreOperationManager keyed by ProviderKey, so
 * instances that share a key share those entries. Initialize records the process, watches it for
 * exit and recreates the reference and property services while keeping their old ids. Unload shuts
 * the old process down, reinitializes with a fresh process and no provider, and raises
 * UpdatePropertyToServiceMap. Counters track queued and active service executions.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts.AddIns;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JALVIREX.Core.Contracts;

namespace JALVIREX.Core.Internal
{
    internal sealed class FileOperationProvider
    {
        /// <summary>
        /// Maps a service type from IFileOperationProviderTypes to its FileService. Initialize
        /// replaces the whole dictionary rather than editing it.
        /// </summary>
        Dictionary<Type, FileService> _iServiceType_to_iService = new Dictionary<Type, FileService>();

        private readonly IAddInProcessFactory _addInProcessFactory;
        private readonly IFileOperationProviderTypes _fileOperationProviderTypes;
        private readonly CoreOperationManager _coreOpsMgr;
        /// <summary>
        /// Status is held as a long so it can be read and written with Interlocked.
        /// </summary>
        private long _statusInt;
        private int _queuedServiceExecutionCount;
        private int _activeServiceExecutionCount;

        public FileOperationProvider(IAddInProcessFactory addInProcessFactory, FileOperationProviderConfiguration operationProviderCfg, IFileOperationProvider operationProvider, IAddInProcess process, IFileOperationProviderTypes fileOperationProviderTypes, CoreOperationManager coreOpsMgr)
        {
            if (addInProcessFactory == null)
                throw new ArgumentNullException("addInProcessFactory");
            _addInProcessFactory = addInProcessFactory;

            if (fileOperationProviderTypes == null)
                throw new ArgumentNullException("fileOperationProviderTypes");
            _fileOperationProviderTypes = fileOperationProviderTypes;

            // Starts as a generic load-failure exception; UnloadAndDisableRepair replaces it with
            // the actual cause.
            LoadFailureException = new Exception(Resource.FileOperationProviderEx_LoadFailed);
            // Id is a fresh Guid for each instance, whereas ProviderId is the configuration's id
            // and is shared by instances of the same provider.
            Id = Guid.NewGuid();
            ProviderCfg = operationProviderCfg;
            _coreOpsMgr = coreOpsMgr;
            Initialize(process, operationProvider);
        }

        public Guid Id { get; }
        
        public string IdString { get { return Id.ToString(); } }
        public string ClassId
        {
            get { return ProviderId.ToString(); }
        }
        public string DisplayName {get { return ProviderCfg.DisplayName; }}
        public Guid ProviderId { get { return ProviderCfg.Id; } }
        
        public IFileOperationProvider Provider { get; set; }

        public FileOperationProviderConfiguration ProviderCfg { get; }

        public Exception LoadFailureException { get; private set; }

        /// <summary>
        /// Raised by Unload with the rebuilt services, so subscribers can refresh their
        /// property-to-service map.
        /// </summary>
        internal static event Action<List<FileService>> UpdatePropertyToServiceMap;

        public StatusType Status
        {
            get { return (StatusType)Interlocked.Read(ref _statusInt); }
            set
            {
                Interlocked.Exchange(ref _statusInt, (long)value);
                _statusInt = (long) value;
            }
        }

        public enum AdjustCount
        {
            Increment = 0,
            Decrement = 1,
        }

       /// <summary>
       /// Reads the shared last-access time under CheckForInactiveLock. A key with no entry gets
       /// the current UTC time stored and returned.
       /// </summary>
       public DateTime LastUse
        {
            get
            {
                lock (CoreOperationManager.CheckForInactiveLock)
                {
                    return _coreOpsMgr.FileOperationProvider_to_LastServiceAccess.GetOrAdd(ProviderKey, DateTime.UtcNow);
                }
            }
        }

        /// <summary>
        /// Stamps the current UTC time under the same lock that LastUse takes.
        /// </summary>
        public void UpdateLastUse()
        {
            lock (CoreOperationManager.CheckForInactiveLock)
            {
                _coreOpsMgr.FileOperationProvider_to_LastServiceAccess.AddOrUpdate(ProviderKey, DateTime.UtcNow, (key, oldValue) => DateTime.UtcNow);
            }
        }

        /// <summary>
        /// Key to dictionaries that have to be erased or unloaded
        /// </summary>
        public string ProviderKey
        {
            // Example: a provider whose Processes is not PerInstance, with single-process support
            // on, keys by its configuration id, so every instance of it shares one last-use time
            // and one add-in process entry. Otherwise each instance keys by its own Guid.
            get
            {
                //if processes type single  
                if (ProviderCfg.Processes.Value != JALVIREX.AddIns.Contracts.ProcessesType.PerInstance && CoreOperationManager.SupportProcessTypeSingle)
                {
                    return ClassId;
                }

                //support single and multiple processes
                return IdString;
            }
        }

       /// <summary>
       /// Returns the add-in process registered for ProviderKey, creating one from the factory if
       /// none is registered.
       /// </summary>
       public IAddInProcess CurrentAddInProcess
        {
            get
            {
                return _coreOpsMgr.FileOperationProvider_to_CurrentAddInProcess.GetOrAdd(ProviderKey, 
                                                                                         s => _addInProcessFactory.Create());
            }
        }
        public IAddInProcess LastAddInProcess { get; set; }

        /// <summary>
        /// Called from the constructor and from Unload. The last-use time and process are
        /// registered first; the old service map is then swapped out so InitializeService can copy
        /// service ids from it.
        /// </summary>
        public void Initialize(IAddInProcess process, IFileOperationProvider operationProvider)
        {
            UpdateLastUse();

            LastAddInProcess = process;
            Provider = operationProvider;
            // Overwrites any process already registered under the key, so instances sharing the
            // key see the newest one.
            _coreOpsMgr.FileOperationProvider_to_CurrentAddInProcess.AddOrUpdate(ProviderKey, LastAddInProcess,
                                                                                (key, oldValue) => LastAddInProcess);

            //handle if AddinHost process gets externally killed
            if (LastAddInProcess.ProcessId > 0)
            {
                try
                {
                    // Any failure here, such as no running process with that id, is swallowed and
                    // leaves the provider without an exit watch.
                    var proc = Process.GetProcessById(LastAddInProcess.ProcessId);
                    proc.EnableRaisingEvents = true;
                    // The handler compares process ids, so a handler left on an older process does
                    // not unload the process that replaced it.
                    proc.Exited += (s, e) =>
                    {
                        var id = ((Process) s).Id;
                        if (LastAddInProcess.ProcessId == id)
                        {
                            Unload();
                        }
                    };
                }
                catch
                {
                }
            }
            //copy Ids from old iServices
            var tmpOldCopy = _iServiceType_to_iService;
            _iServiceType_to_iService = new Dictionary<Type, FileService>();

            if (ProviderCfg.FileReferenceServiceCfg != null)
            {
                // A service is created only when its configuration is present, so a provider may
                // expose either service, both or neither.
                InitializeService(_fileOperationProviderTypes.FileReferenceServiceType, tmpOldCopy, ProviderCfg.Id, _fileOperationProviderTypes.FileReferenceServiceCfgType.GUID);
            }

            if (ProviderCfg.FilePropertyServiceCfg != null)
            {
                InitializeService(_fileOperationProviderTypes.FilePropertyServiceType, tmpOldCopy, ProviderCfg.Id, _fileOperationProviderTypes.FilePropertyServiceCfgType.GUID);
            }
        }

        /// <summary>
        /// The configuration is looked up by the pair of provider configuration id and service
        /// configuration type GUID. The service type's GUID picks which FileService to build; any
        /// other type adds nothing.
        /// </summary>
        private void InitializeService(Type serviceType, Dictionary<Type, FileService> tmpOldCopy, Guid fopCfgId, Guid fopServiceCfgId)
        {
            //copy service Ids from old iServices so the ids wont change
            Guid? serviceId = null;
            FileService service;
            if (tmpOldCopy.TryGetValue(serviceType, out service))
            {
                serviceId = service.Id;
            }

            var providerId = new FileOperationProviderServiceId(fopCfgId, fopServiceCfgId);
            var cfg = _coreOpsMgr.GetFileServiceConfiguration(providerId);

            //create new service
            if (serviceType.GUID.Equals(_fileOperationProviderTypes.FileReferenceServiceType.GUID))
            {
                // Provider is null after Unload, which gives a service with no add-in interface.
                var fileRefService = new FileReferenceService(_fileOperationProviderTypes.FileReferenceServiceCfgType, serviceId, Provider?.FileReferenceService, ProviderId, cfg);
                _iServiceType_to_iService.Add(_fileOperationProviderTypes.FileReferenceServiceType, fileRefService);
            }
            else if (serviceType.GUID.Equals(_fileOperationProviderTypes.FilePropertyServiceType.GUID))
            {
                var filePropertyService = new FilePropertyService(_fileOperationProviderTypes.FilePropertyServiceCfgType, serviceId, Provider?.FilePropertyService, ProviderId, cfg);
                _iServiceType_to_iService.Add(_fileOperationProviderTypes.FilePropertyServiceType, filePropertyService);
            }
        }

        /// <summary>
        /// Status becomes NotLoaded and the provider is reinitialized with a new process and a null
        /// provider, so its services stay registered but have no interface.
        /// </summary>
        public void Unload()
        {
            try
            {
                var tmp = LastAddInProcess;
                LastAddInProcess = _addInProcessFactory.Create();
                // The old process is shut down on a background task, so Unload does not wait for
                // it and shutdown errors are ignored.
                Task.Run(() =>
                {
                    try
                    {

                        tmp.Shutdown();
                    }
                    catch
                    {
                    }
                });
                Status = StatusType.NotLoaded;

                //Clean up Invokables & set AddinHost to not loaded
                var newProcess = _addInProcessFactory.Create();
                Initialize(newProcess, null);

                UpdatePropertyToServiceMap?.Invoke(GetFileServices());
            }
            catch
            {
            }
        }
        public void UnloadAndDisableRepair(Exception ex)
        {
            // Unload runs first because it sets Status to NotLoaded; LoadFailure and the given
            // exception are then set over it.
            Unload();
            LoadFailureException = ex;
            Status = StatusType.LoadFailure;
        }

        /// <summary>
        /// Returns null when the type has no service or its interface is not a T.
        /// </summary>
        public T GetFileServiceInterface<T>(Type type) where T : class
        {
            T result = null;
            FileService service;
            if (_iServiceType_to_iService.TryGetValue(type, out service))
            {
                result = service?.ServiceInterface as T;
            }
            return result;
        }

        public FileService GetFileService(Type type)
        {
            FileService service;
            _iServiceType_to_iService.TryGetValue(type, out service);
            return service;
        }

        public List<FileService> GetFileServices()
        {
            return _iServiceType_to_iService.Values.ToList();
        }
        public int QueuedServiceExecutionCount => _queuedServiceExecutionCount;

        /// <summary>
        /// A decrement is skipped when the count is already zero; the returned value is read after
        /// the change.
        /// </summary>
        public int AdjustQueuedProviderServiceExecutionCount(AdjustCount adjustment)
        {
            if (adjustment == AdjustCount.Decrement)
            {
                if (_queuedServiceExecutionCount > 0)
                {
                    Interlocked.Decrement(ref _queuedServiceExecutionCount);
                }
            }
            else
            {
                Interlocked.Increment(ref _queuedServiceExecutionCount);
            }

            return _queuedServiceExecutionCount;
        }

        public int ActiveServiceExecutionCount => _activeServiceExecutionCount;

        /// <summary>
        /// Follows the same rule as the queued count, applied to executions in progress.
        /// </summary>
        public int AdjustActiveProviderServiceExecutionCount(AdjustCount adjustment)
        {
            if (adjustment == AdjustCount.Decrement)
            {
                if (_activeServiceExecutionCount > 0)
                {
                    Interlocked.Decrement(ref _activeServiceExecutionCount);
                }
            }
            else
            {
                Interlocked.Increment(ref _activeServiceExecutionCount);
            }

            return _activeServiceExecutionCount;
        }
    }
}
