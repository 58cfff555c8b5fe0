/*
 * Hands out one shared AutoCAD file reference service per singleton object, built from
 * dependencies injected once in the constructor. The first GetInstance call builds the service
 * from those stored dependencies plus the caller's property manager. Every later call reuses that
 * same object and only passes the new property manager to its UpdateInstance method. The Inventor
 * singleton is held here only so it can be forwarded into the service.
 */
using DBXEngineWrapper;
using JALVIREX.AddIns.FileServices.Inventor;
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using JALVIREX.Addins.FileServices.AutoCAD.Util;
using JALVIREX.Common.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Addins.FileServices.AutoCAD
{
    public sealed class FileReferenceServiceSingleton : IFileReferenceServiceSingleton
    {
        #region Fields

        /// <summary>
        /// Null until the first GetInstance call. After that it holds the one service object for
        /// the life of this singleton and is never reset.
        /// </summary>
        private IFileReferenceService _instance;

        private readonly IFileOperationProviderTypesFactory _typesFactory;
        private readonly IDBXEngineWrapperFactory _dbxEngineWrapperFactory;
        private readonly ILockingProcessFinder _lockingProcessFinder;
        private readonly IProviderContext _providerContext;
        private readonly IPathUtilities _pathUtilities;
        private readonly ILogging _logging;
        /// <summary>
        /// Fully qualified because this namespace has its own IFileReferenceServiceSingleton. This
        /// one is the Inventor variant and is passed straight through to each created service.
        /// </summary>
        private readonly JALVIREX.AddIns.FileServices.Inventor.IFileReferenceServiceSingleton _inventorFileReferenceServiceSingleton;
        private readonly IDbxEngineImpl _dbxEngineImpl;
        private readonly IFileReferenceManager _fileReferenceManager;
        private readonly IAppSettings _appSettings;

        #endregion

        /// <summary>
        /// Only stores its arguments. None are null-checked here, so a missing dependency shows up
        /// later, when FileReferenceService is built or used.
        /// </summary>
        public FileReferenceServiceSingleton(IFileOperationProviderTypesFactory fileOperationProviderTypesFactory,
            IDBXEngineWrapperFactory dbxEngineWrapperFactory,
            ILockingProcessFinder lockingProcessFinder,
            IProviderContext providerContext,
            IPathUtilities pathUtilities,
            ILogging logging,
            JALVIREX.AddIns.FileServices.Inventor.IFileReferenceServiceSingleton fileReferenceServiceSingleton,
            IDbxEngineImpl dbxEngineImpl,
            IFileReferenceManager fileReferenceManager,
            IAppSettings appSettings)
        {
            _typesFactory = fileOperationProviderTypesFactory;
            _dbxEngineWrapperFactory = dbxEngineWrapperFactory;
            _lockingProcessFinder = lockingProcessFinder;
            _providerContext = providerContext;
            _pathUtilities = pathUtilities;
            _logging = logging;
            _inventorFileReferenceServiceSingleton = fileReferenceServiceSingleton;
            _dbxEngineImpl = dbxEngineImpl;
            _fileReferenceManager = fileReferenceManager;
            _appSettings = appSettings;
        }

        /// <summary>
        /// The property manager is the only per-call input; every other argument comes from the
        /// fields set in the constructor.
        /// </summary>
        private IFileReferenceService Create(IProviderPropertyManager providerPropertyManager)
        {
            return new FileReferenceService(_typesFactory, _dbxEngineWrapperFactory,
                _lockingProcessFinder, _providerContext,
                _pathUtilities, _logging, _inventorFileReferenceServiceSingleton, providerPropertyManager,
                _dbxEngineImpl, _fileReferenceManager, _appSettings);
        }

        #region IFileReferenceServiceSingleton Members

        /// <summary>
        /// The property manager passed on the first call is built into the created service. On
        /// later calls the existing service is kept and refreshed through UpdateInstance rather
        /// than rebuilt, so state held by the service survives between calls.
        /// </summary>
        public IFileReferenceService GetInstance(IProviderPropertyManager providerPropertyManager)
        {
            if (null == _instance)
            {
                _instance = Create(providerPropertyManager);
            }
            else
            {
                _instance.UpdateInstance(providerPropertyManager);
            }
            return (_instance);
        }

        #endregion
    }
}
