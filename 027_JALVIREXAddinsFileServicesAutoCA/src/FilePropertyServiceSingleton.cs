/*
 * Keeps the dependencies needed to build a FilePropertyService and hands out a single shared
 * instance, created on the first GetInstance call. Later calls keep that instance and give it the
 * newly supplied provider property manager through UpdateInstance instead of building another
 * service. Callers should therefore treat the returned service as shared, holding whichever
 * manager was passed to the latest call.
 */
#nullable enable
using DBXEngineWrapper;
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Addins.FileServices.AutoCAD;

public sealed class FilePropertyServiceSingleton : IFilePropertyServiceSingleton
{
    private readonly IBlockPropertyUtils _blockPropertyUtils;
    private readonly IFilePropertyUtility _filePropertyUtility;
    private readonly IBlockFilterCfgMgr _blockFilterCfgMgr;
    private readonly IFileOperationProviderTypesFactory _fileOperationProviderTypesFactory;
    private readonly IDbxEngineImpl _dbxEngineImpl;
    private readonly IFilePropertyManager _filePropertyManager;
    /// <summary>
    /// Null until the first GetInstance call and never reassigned after that.
    /// </summary>
    private IFilePropertyService? _instance;

    public FilePropertyServiceSingleton(IBlockPropertyUtils blockPropertyUtils,
        IFilePropertyUtility filePropertyUtility,
        IBlockFilterCfgMgr blockFilterCfgMgr,
        IFileOperationProviderTypesFactory fileOperationProviderTypesFactory,
        IDbxEngineImpl dbxEngineImpl,
        IFilePropertyManager filePropertyManager)
    {
        _blockPropertyUtils = blockPropertyUtils;
        _filePropertyUtility = filePropertyUtility;
        _blockFilterCfgMgr = blockFilterCfgMgr;
        _fileOperationProviderTypesFactory = fileOperationProviderTypesFactory;
        _dbxEngineImpl = dbxEngineImpl;
        _filePropertyManager = filePropertyManager;
    }

    private IFilePropertyService CreateInstance(IProviderPropertyManager propertyManagerInstance)
    {
        return new FilePropertyService(_blockPropertyUtils,
            _filePropertyUtility,
            _blockFilterCfgMgr,
            _fileOperationProviderTypesFactory,
            _dbxEngineImpl,
            propertyManagerInstance, _filePropertyManager);
    }

    public IFilePropertyService GetInstance(IProviderPropertyManager propertyManagerInstance)
    {
        if (_instance == null)
        {
            _instance = CreateInstance(propertyManagerInstance);
        }
        else
        {
            // The instance created earlier keeps all its other dependencies; only the provider
            // property manager from this call is handed to it.
            _instance.UpdateInstance(propertyManagerInstance);
        }

        return _instance;
    }
}
