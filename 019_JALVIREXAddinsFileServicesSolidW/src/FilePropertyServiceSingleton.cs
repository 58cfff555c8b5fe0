/*
 * Creates one FilePropertyService on the first GetInstance call and returns that same object
 * afterwards. The Document Manager check in its constructor therefore runs on first use, not when
 * the singleton is built.
 */
using System;
using CaldeLio.SWDMProvider;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Addins.FileServices.SolidWorks
{
    public sealed class FilePropertyServiceSingleton : IFilePropertyServiceSingleton
    {
        private IFilePropertyService _instance;
        private readonly Func<IFilePropertyService> _createInstanceFunc;

        public FilePropertyServiceSingleton(
            IFilePropertyUtility filePropertyUtility,
            IFileOperationProviderTypesFactory fileOperationProviderTypesFactory,
            ILogging logging)
        {
            // The dependencies are captured in this closure so construction can wait until first
            // use.
            _createInstanceFunc =
                () => new FilePropertyService(filePropertyUtility, fileOperationProviderTypesFactory, logging);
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
