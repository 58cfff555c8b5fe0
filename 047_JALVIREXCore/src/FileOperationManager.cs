/*
 * Exposes a process-wide file operation manager as a lazily created singleton that must be set up
 * once through Initialize before Instance can be used. The private constructor pulls its services
 * from CoreDependenciesStatic and builds a CoreOperationManager, whose static members hold the
 * initialization status, the status callback and the warning list. Initialize creates the
 * singleton and reports progress. Then, on a thread-pool task, it applies settings, builds
 * configuration, starts framework cache setup, loads providers and creates the reference and
 * property services before awaiting the cache. The outcome becomes Success, Warning or Failed, and
 * Instance refuses access unless it is Success or Warning.
 */
using JALVIREX.Core.Configuration;
using JALVIREX.Core.Contracts;
using JALVIREX.Core.FileProperties;
using JALVIREX.Core.FileReferences;
using System;
using System.Linq;
using System.Threading.Tasks;
using JALVIREX.Common.Utils;
using JALVIREX.Logger.Logging;
using JALVIREX.Logger;
using JALVIREX.AddIns.Contracts;
using System.Collections.Generic;
using JALVIREX.Core.Caching;
using JALVIREX.Core.Internal;
using JALVIREX.AddIns;

namespace JALVIREX.Core
{
    public class FileOperationManager
    {   
        private readonly IFileReferenceServiceFactory _fileReferenceServiceFactory;
        private readonly IFilePropertyServiceFactory _filePropertyServiceFactory;
        private readonly IConfigurationFactory _configurationFactory;
        private readonly IFrameworkCacheManager _frameworkCacheManager;

        /// <summary>
        /// Built once in the constructor; Initialize applies settings and loads providers through
        /// it.
        /// </summary>
        internal CoreOperationManager CoreOperationManger { get; }
        /// <summary>
        /// Runs only through the lazy singleton factory, so CoreDependenciesStatic must already be
        /// populated when Initialize first reads lazy.Value.
        /// </summary>
        private FileOperationManager()
        {
            // Transfer Core Dependencies
            ICoreDependencies coreDeps = CoreDependenciesStatic.CoreDependencies;
            ICoreDependenciesInternal coreDepsInt = CoreDependenciesStatic.CoreDependenciesInternal;
            CoreOperationManger = new CoreOperationManager(coreDeps.AddInProcessFactory,
                coreDeps.AddInStoreFactory,
                coreDeps.AddInExceptions,
                coreDeps.FileOperationProviderTypes,
                coreDeps.InitializationContextFactory,
                coreDepsInt.ProviderProperties);

            ICoreDependenciesInternal iCoreDeps = CoreDependenciesStatic.CoreDependenciesInternal;
            _fileReferenceServiceFactory = iCoreDeps.FileReferenceServiceFactory;
            _filePropertyServiceFactory = iCoreDeps.FilePropertyServiceFactory;
            _configurationFactory = iCoreDeps.ConfigurationFactory;
            _frameworkCacheManager = iCoreDeps.FrameworkCacheManager;
        }

        /// <summary>
        /// Static and stored on CoreOperationManager, so it can be read before the singleton
        /// exists; only this assembly can change it.
        /// </summary>
        public static InitializationStatus InitializationStatus
        {
            get => CoreOperationManager.InitializationStatus;
            internal set => CoreOperationManager.InitializationStatus = value;
        }

        /// <summary>
        /// Initialize. Can only be called once.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="initializationStatusCallback"></param>
        /// <returns></returns>
        public static async Task Initialize(InitializationSettings settings, Action<InitializationStatusArgs> initializationStatusCallback)
        {
            // Check for an existing initalization
            if (lazy.IsValueCreated)
            {
                // Once the singleton has been created, any later call ends here, even if that
                // earlier initialization failed, so a failed start cannot be retried in the same
                // process.
                throw new Exception(Resource.FomInitializeEx_AlreadyConfigured);
            }

            // Wraps the whole run in a begin/end log entry; the catch block turns its end entry
            // into an error carrying the exception text.
            using (LogMessageBeginAndEnd logObj = RollingLogSingleton.CreateLogMessageBeginAndEnd("Initialize", JalvirexRollingLog.Instance.RollingLogConfiguration.StandardMessageCategory, string.Empty, EventType.Information))
            {
                try
                {
                    // Initialize/Instantiate the Singleton
                    FileOperationManager fileOperationMgr = lazy.Value;

                    // The callback is stored before the first status event so that the
                    // "Initializing..." message already reaches it.
                    CoreOperationManager.InitializationStatusCallback = initializationStatusCallback;

                    InitializationStatus = InitializationStatus.InProgress;
                    CoreOperationManager.FireInitializeEvent("Initializing...");

                    // Warn if no instanced Id is set
                    if (string.IsNullOrWhiteSpace(ApplicationState.Instance.JALVIREXInstanceId))
                    {
                        // An empty instance id is only logged; initialization continues.
                        JalvirexRollingLog.Instance.LogWarning(
                            $"'{nameof(ApplicationState.Instance.JALVIREXInstanceId)}' is empty.");
                    }

                    // Initialize the OM with the initialization settings
                    Task task = Task.Run(async () =>
                    {
                        // Set Intialization Settings
                        fileOperationMgr.CoreOperationManger.SetInitializationSettings(settings);

                        // 0 - Configuration
                        IConfiguration configuration = fileOperationMgr._configurationFactory.CreateConfiguration(fileOperationMgr.CoreOperationManger);
                        // Configuration is created first (step 0); the cache start, provider load
                        // and service creation below run after it on the same task.
                        fileOperationMgr.Configuration = configuration;

                        // 1 - Framework Cache
                        Task frameworkCacheTask = fileOperationMgr._frameworkCacheManager.InitializeAsync();

                        // 2 - Providers
                        fileOperationMgr.CoreOperationManger.LoadFileOperationProviders();

                        // 3 - Reference Service
                        JALVIREX.Core.FileReferences.IFileReferenceService references = fileOperationMgr._fileReferenceServiceFactory.CreateFileReferenceService(fileOperationMgr.CoreOperationManger);
                        // The reference service, and the property service after it, are created
                        // only after providers are loaded, both from the same
                        // CoreOperationManager.
                        fileOperationMgr.References = references;

                        // 4 - Property Service
                        JALVIREX.Core.FileProperties.IFilePropertyService properties = fileOperationMgr._filePropertyServiceFactory.CreateFilePropertyService(fileOperationMgr.CoreOperationManger);                       
                        fileOperationMgr.FileProperties = properties;

                        // Wait for the framework cache to be ready
                        await frameworkCacheTask;
                        // The framework cache initialization started in step 1 may have run
                        // alongside steps 2 to 4; awaiting it here means its failure also fails
                        // initialization.
                        return;
                    });

                    // Awaiting rethrows the first exception from any step above, which reaches the
                    // catch below and sets Failed.
                    await task;

                    if (task.IsFaulted)
                    {
                        InitializationStatus = InitializationStatus.Failed;
                        CoreOperationManager.FireInitializeEvent(task.Exception == null ? string.Empty : task.Exception.ToString());
                        throw task.Exception;
                    }
                    else
                    {
                        // Warnings collected in CoreOperationManager.InitWarningExceptions during
                        // the steps decide the outcome: none gives Success, one or more gives
                        // Warning with their list passed to the callback.
                        if (CoreOperationManager.InitWarningExceptions.IsEmpty)
                        {
                            InitializationStatus = InitializationStatus.Success;
                            CoreOperationManager.FireInitializeEvent("Success");
                        }
                        else
                        {
                            InitializationStatus = InitializationStatus.Warning;
                            CoreOperationManager.FireInitializeEvent("Completed with warnings", CoreOperationManager.InitWarningExceptions.ToList());
                        }
                    }
                    return;
                }
                catch(Exception e)
                {
                    // Any failure marks the log end entry as an error, sets Failed, reports the
                    // exception text and is rethrown wrapped with the original as inner exception.
                    logObj.EndEventType = EventType.Error;
                    logObj.EndMessage = e.ToString();
                    InitializationStatus = InitializationStatus.Failed;
                    CoreOperationManager.FireInitializeEvent(e.ToString());
                    throw new Exception(Resource.FomInitFailed, e);
                }
            }
        }

        /// <summary>
        /// Also throws while status is InProgress, so code running during Initialize's own steps
        /// cannot reach the singleton through this property.
        /// </summary>
        public static FileOperationManager Instance
        {
            get
            {
                if (!lazy.IsValueCreated)
                {
                    // This avoids the Singleton to be created accidentally
                    throw new Exception(Resource.FomInstanceEx_NotConfigured);
                }
                else if (CoreOperationManager.InitializationStatus != InitializationStatus.Success &&
                    CoreOperationManager.InitializationStatus != InitializationStatus.Warning)
                {
                    // This avoids to use FOM before its completely Initialized
                    throw new Exception(Resource.FomInstanceEx_InitializationNotCompleted);
                }

                return lazy.Value;
            }
        }

        public IEnumerable<ProviderProperty> GetAllProviderProperties()
        {
            // Returns the CoreOperationManager's collection as is; no copy is made here.
            return CoreOperationManger.AllProviderProperties;
        }

        public void UpdateProviderPropertyValue(System.Guid propertyId, string value)
        {
            // Passes straight through; any validation or outcome of the update is left to
            // CoreOperationManager.UpdateProviderProperty.
            CoreOperationManger.UpdateProviderProperty(propertyId, value);
        }

        public string GetServerLogPath()
        {
            // Reads the rolling log's current configured file location, which
            // InitializationSettings may have replaced.
            return JalvirexRollingLog.Instance.RollingLogConfiguration.FileLocation;
        }

        /// <summary>
        /// Singleton
        /// </summary>
        private static readonly Lazy<FileOperationManager> lazy = new Lazy<FileOperationManager>(() => new FileOperationManager());
        /// <summary>
        /// These three are set only inside Initialize's task, so they stay null on the singleton
        /// until that step runs.
        /// </summary>
        public JALVIREX.Core.FileReferences.IFileReferenceService References { get; private set; }
        public JALVIREX.Core.FileProperties.IFilePropertyService FileProperties { get; private set; }
        public IConfiguration Configuration { get; private set; }
    }
}
