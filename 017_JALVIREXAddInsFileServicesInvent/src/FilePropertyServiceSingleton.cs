/*
 * Lazily creates one FilePropertyService per singleton object from the constructor's dependencies
 * and returns that same service on every later GetInstance call.
 */
using System;
using FBPWrapper.Contracts;
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using JALVIREX.Providers.Contracts;
using FRMWrapperUtils.Contracts;
using DBXEngineWrapper;

namespace JALVIREX.AddIns.FileServices.Inventor
{
    public sealed class FilePropertyServiceSingleton : IFilePropertyServiceSingleton
    {
        private IFilePropertyService _instance;
        private readonly Func<IFilePropertyService> _createInstanceFunc;
        public FilePropertyServiceSingleton(IBlockPropertyUtils blockPropertyUtils, IFilePropertyUtility filePropertyUtility,
            IFileOperationProviderTypesFactory fileOperationProviderTypesFactory, IBlockFilterCfgMgr blockFilterCfgMgr, 
            IFrmWrapperUtilsFactory frmWrapperUtilsFactory, IPropertyMgr propertyMgr, IFilePropertyManager filePropertyManager)
        {
            // The dependencies are only captured here, so a null one throws ArgumentNullException
            // on the first GetInstance, not during construction.
            _createInstanceFunc = () => new FilePropertyService(blockPropertyUtils, fileOperationProviderTypesFactory, filePropertyUtility, blockFilterCfgMgr, frmWrapperUtilsFactory, propertyMgr, filePropertyManager);
        }

        public IFilePropertyService GetInstance()
        {
            // If creation throws, _instance stays null and the next call tries again.
            if (_instance == null)
            {
                _instance = _createInstanceFunc.Invoke();
            }
            return _instance;
        }
    }
}
