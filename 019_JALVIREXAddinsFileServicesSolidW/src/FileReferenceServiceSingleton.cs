/*
 * Creates one FileReferenceService lazily on the first GetInstance call and returns that same
 * instance on later calls.
 */
using System;
using JALVIREX.Providers.Contracts.SDK;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Addins.FileServices.SolidWorks
{
    public sealed class FileReferenceServiceSingleton : IFileReferenceServiceSingleton
    {
        private IFileReferenceService _instance;
        private readonly Func<IFileReferenceService> _createInstanceFunc;

        public FileReferenceServiceSingleton(IFileOperationProviderTypesFactory fileOperationProviderTypesFactory, 
            ILogging logging)
        {
            // The constructor arguments are captured here, so the document manager check in
            // FileReferenceService runs at the first GetInstance, not at registration.
            _createInstanceFunc = () => new FileReferenceService(fileOperationProviderTypesFactory, logging);
        }

        public IFileReferenceService GetInstance()
        {
            if (_instance == null)
                _instance = _createInstanceFunc.Invoke();
            return _instance;
        }
    }
}
