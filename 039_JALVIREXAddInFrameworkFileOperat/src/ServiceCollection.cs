/*
 * Holds the process-wide services that provider view code reads through static accessors, and
 * chooses between the New and Legacy implementations of the provider, reference-service and
 * file-property internals. One static flag, set by SetUseServiceCollection, drives that choice.
 * The instance-backed accessors go through GetOrThrow and throw InvalidOperationException until
 * the flag is set, after which the singleton is built on first use. The file property utility and
 * app settings live in their own static Lazy fields, so they can be read in either mode, and each
 * fixes its implementation at first read. The flag and any app-settings path must therefore be set
 * before the first read of whatever they affect.
 */
using System;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    /// <summary>
    /// Collection of all services used by provider view code.
    /// </summary>
    public sealed class ServiceCollection
    {
        /// <summary>
        /// Nothing in this class resets it; once true, every later Create call and a first read of
        /// FilePropertyUtility pick the New types.
        /// </summary>
        private static bool _useServiceCollectionTypes = false;
        /// <summary>
        /// Built with the public parameterless constructor on the first successful read of
        /// Instance; the default Lazy mode lets only one thread run that constructor.
        /// </summary>
        private static readonly Lazy<ServiceCollection> _instance = new Lazy<ServiceCollection>();

        /// <summary>
        /// Starts with a NullLogger; Logging and LoggerInitialization both return this one object,
        /// so a logger attached through LoggerInitialization.Initialize is what every Logging
        /// caller writes to.
        /// </summary>
        private readonly JALVIREX.Providers.Logging _logging = new JALVIREX.Providers.Logging(new JALVIREX.Providers.Log.NullLogger());
        private readonly JALVIREX.Providers.MAF.FileOperationProviderTypesFactory _fileOperationProviderTypesFactory = new JALVIREX.Providers.MAF.FileOperationProviderTypesFactory();
        private readonly JALVIREX.Providers.ProviderTypesFactory _providerTypesFactory;
        private readonly JALVIREX.SDK.Common.SdkTypesFactory _sdkTypesFactory;
        private readonly JALVIREX.Common.Utils.PathUtilities _pathUtilities;
        private readonly JALVIREX.Providers.ImageUtils _imageUtils = new JALVIREX.Providers.ImageUtils();
        /// <summary>
        /// Created in the static constructor; which utility it holds is decided on the first read
        /// of FilePropertyUtility, not when the flag changes.
        /// </summary>
        private static readonly Lazy<JALVIREX.Providers.Contracts.IFilePropertyUtility> _filePropertyUtility;
        /// <summary>
        /// Reading AppSettings bypasses GetOrThrow, so it works in legacy mode too; the
        /// configuration file path is consulted only when the value is first created.
        /// </summary>
        public static Lazy<JALVIREX.Common.Contracts.IAppSettings> _appSettings = new Lazy<JALVIREX.Common.Contracts.IAppSettings>(CreateAppSettings);
        /// <summary>
        /// Null means app.config settings; it has to be set before AppSettings is first read,
        /// because the created value is cached.
        /// </summary>
        private static string _appSettingsConfigurationFileFullPath = null;
        private readonly JALVIREX.Providers.FileReferenceServiceEvents _fileReferenceServiceEventsInvoker = new JALVIREX.Providers.FileReferenceServiceEvents();
        private readonly JALVIREX.Providers.BlockFilterCfgMgrInitialization _blockFilterCfgMgrInitialization = new JALVIREX.Providers.BlockFilterCfgMgrInitialization();
        private readonly JALVIREX.SDK.Common.LocalizedResources _localizedResources;
        private readonly ProviderContextMaf _providerContextMaf;


        /// <summary>
        /// Public accessors 
        /// </summary>
        public static JALVIREX.Providers.Contracts.IProviderTypesFactory ProviderTypesFactory =>
            Instance._providerTypesFactory;

        public static JALVIREX.Providers.MAF.FileOperationProviderTypesFactory FileOperationProviderTypesFactory =>
            Instance._fileOperationProviderTypesFactory;

        public static JALVIREX.Providers.Contracts.ISdkTypesFactory SdkTypesFactory =>
            Instance._sdkTypesFactory;

        public static JALVIREX.Common.Contracts.IPathUtilities PathUtilities =>
            Instance._pathUtilities;

        public static JALVIREX.Providers.Contracts.IFilePropertyUtility FilePropertyUtility =>
            _filePropertyUtility.Value;

        public static JALVIREX.Providers.Contracts.ILogging Logging =>
            Instance._logging;

        public static JALVIREX.Providers.Contracts.ILoggerInitialization LoggerInitialization =>
            Instance._logging;

        public static JALVIREX.Common.Contracts.IAppSettings AppSettings =>
            _appSettings.Value;

        public static JALVIREX.Providers.Contracts.IImageUtils ImageUtils =>
            Instance._imageUtils;

        public static JALVIREX.Providers.Contracts.ILocalizedResources LocalizedResources =>
            Instance._localizedResources;

        /// <summary>
        /// Every instance-backed accessor funnels through here, so each one throws
        /// InvalidOperationException while the flag is still false.
        /// </summary>
        private static ServiceCollection Instance =>
            GetOrThrow(_instance);

        static ServiceCollection()
        {
            // Use Lazy<IFilePropertyUtility> because FilePropertyUtility must be defined in ProviderParticipant.dll AddIn
            // and isolation framework; cannot exist solely in FileOperationManager.dll as that would confuse the isolation
            // framework which expects exactly one class to implement the interface. We don't want two FilePropertUtility implementations
            // so, construct it lazily when this assembly has been loaded by isolation frame work.
            _filePropertyUtility = new Lazy<JALVIREX.Providers.Contracts.IFilePropertyUtility>(CreateFilePropertUtility);
        }

        /// <summary>
        /// Field initializers run before this body, so _logging and the file operation types
        /// factory already exist; _providerTypesFactory is created first because the provider
        /// context and the SDK factory both take it.
        /// </summary>
        public ServiceCollection()
        {
            _providerTypesFactory = new JALVIREX.Providers.ProviderTypesFactory(_logging);
            _providerContextMaf = new ProviderContextMaf(_providerTypesFactory);
            _sdkTypesFactory = new JALVIREX.SDK.Common.SdkTypesFactory(_logging, _fileOperationProviderTypesFactory, _providerTypesFactory);
            _localizedResources = new JALVIREX.SDK.Common.LocalizedResources();
            _pathUtilities = new JALVIREX.Common.Utils.PathUtilities();
        }

        private static JALVIREX.Common.Contracts.IAppSettings CreateAppSettings()
        {
            JALVIREX.Common.Contracts.IAppSettings appSettings;
            // With a path set through SetAppSettingsConfigurationFileFullPath, the first
            // AppSettings read builds file-based settings; without one it falls back to
            // ConfigurationManager-based settings.
            if (_appSettingsConfigurationFileFullPath != null)
            {
                appSettings = new JALVIREX.Common.Utils.ConfigurationBasedAppSettings(_appSettingsConfigurationFileFullPath);
            }
            else
            {
                appSettings = new JALVIREX.Common.Utils.ConfigurationManagerBasedAppSettings();
            }
            return appSettings;
        }

        /// <summary>
        /// Set the JALVIREX configuration file containing AppSettings.
        /// If never called to set the configuration file, then AppSettings will be in app.config file.
        /// </summary>
        public static void SetAppSettingsConfigurationFileFullPath(
            string appSettingsConfigurationFileFullPath)
        {
            // Null is rejected so that null keeps its meaning of using app.config; a call made
            // after AppSettings was first read does not change the value already created.
            _appSettingsConfigurationFileFullPath = appSettingsConfigurationFileFullPath ?? throw new ArgumentNullException(nameof(appSettingsConfigurationFileFullPath));
        }

        public static void SetUseServiceCollection()
        {
            // Throws if the singleton already exists while the flag is false; any other call sets
            // the flag, and a repeat call after it is set just sets it again.
            if (_instance.IsValueCreated && !_useServiceCollectionTypes)
            {
                // The service collection has already been created via non-service collection construct
                ThrowIfServiceCollectionUsed(true);
            }
            else
            {
                _useServiceCollectionTypes = true;
            }
        }

        private static JALVIREX.Providers.Contracts.IFilePropertyUtility CreateFilePropertUtility()
        {
            JALVIREX.Providers.Contracts.IFilePropertyUtility filePropertyUtility;
            // Logging below goes through Instance, which is allowed only because the flag is
            // already true on this branch.
            if (_useServiceCollectionTypes)
            {
                filePropertyUtility = new JALVIREX.Providers.FilePropertyUtility(Logging);
            }
            else
            {
                filePropertyUtility = new Legacy.FilePropertyUtilily();
            }
            return filePropertyUtility;
        }

        /// <summary>
        /// The flag is checked per call, so objects created before SetUseServiceCollection stay
        /// Legacy after the flag changes.
        /// </summary>
        internal static IFileOperationProviderBaseInternal CreateFileOperationProviderBaseInternal(
            FileOperationProviderBase fileOperationProviderBase)
        {
            IFileOperationProviderBaseInternal fileOperationProviderBaseInternal;

            if (_useServiceCollectionTypes)
            {
                fileOperationProviderBaseInternal = new New.FileOperationProviderBase(fileOperationProviderBase);
            }
            else
            {
                fileOperationProviderBaseInternal = new Legacy.FileOperationProviderBase(fileOperationProviderBase);
            }

            return fileOperationProviderBaseInternal;
        }

        internal static ReferenceUtils.IFileReferenceServiceBaseInternal CreateFileReferenceServiceBaseInternal(
            ReferenceUtils.FileReferenceServiceBase fileReferenceServiceBase)
        {
            ReferenceUtils.IFileReferenceServiceBaseInternal fileReferenceServiceBaseInternal;

            if (_useServiceCollectionTypes)
            {
                fileReferenceServiceBaseInternal = new New.FileReferenceServiceBaseNew(fileReferenceServiceBase);
            }
            else
            {
                // The legacy branch gets its own PathUtilities rather than the shared one, since
                // reading PathUtilities goes through Instance and would throw while the flag is
                // false.
                fileReferenceServiceBaseInternal = new Legacy.FileReferenceServiceBaseLegacy(fileReferenceServiceBase, new JALVIREX.Common.Utils.PathUtilities());
            }

            return fileReferenceServiceBaseInternal;
        }

        internal static FilePropertyUtils.IFilePropertyServiceBaseInternal CreateFilePropertyServiceBaseInternal(
            FilePropertyUtils.FilePropertyServiceBase filePropertyServiceBase)
        {
            FilePropertyUtils.IFilePropertyServiceBaseInternal filePropertyServiceBaseInternal;

            if (_useServiceCollectionTypes)
            {
                filePropertyServiceBaseInternal = new New.FilePropertyServiceBaseNew(filePropertyServiceBase);
            }
            else
            {
                filePropertyServiceBaseInternal = new Legacy.FilePropertyServiceBaseLegacy(filePropertyServiceBase);
            }

            return filePropertyServiceBaseInternal;
        }

        private static T GetOrThrow<T>(Lazy<T> lazy)
        {
            // The flag is checked before lazy.Value, so a rejected read never creates the
            // singleton.
            ThrowIfServiceCollectionUsed(_useServiceCollectionTypes == false);
            return lazy.Value;
        }

        private static void ThrowIfServiceCollectionUsed(bool badUse)
        {
            if (badUse)
            {
                // This implies that someone has called a service collection method prematurely; i.e. before FOM created an object that
                // calls SetUseServiceCollection.
                throw new InvalidOperationException("Using service collection unexpectedly before calling SetUseServiceCollection");
            }
        }

        /// <summary>
        /// ProviderContextInitializationMaf and ProviderContext both return the same
        /// ProviderContextMaf, so configuration set through the first lives on the object the
        /// second returns.
        /// </summary>
        public static IProviderContextInitializationMaf ProviderContextInitializationMaf => Instance._providerContextMaf;

        public static JALVIREX.Providers.Contracts.IProviderContext ProviderContext => Instance._providerContextMaf;

        public static JALVIREX.Providers.IFileReferenceServiceEventsInvoker FileReferenceServiceEventsInvoker => Instance._fileReferenceServiceEventsInvoker;

        public static JALVIREX.Providers.Contracts.IBlockFilterCfgMgrInitialization BlockFilterCfgMgrInitialization => Instance._blockFilterCfgMgrInitialization;

        /// <summary>
        /// BlockFilterCfgMgr and BlockFilterCfgMgrInitialization likewise return one shared object.
        /// </summary>
        public static JALVIREX.Providers.Contracts.IBlockFilterCfgMgr BlockFilterCfgMgr => Instance._blockFilterCfgMgrInitialization;
    }
}
