using JALVIREX.Providers.Contracts;
using FRMWrapperUtils.Contracts;
using System;

namespace JALVIREX.AddIns.FileServices.Inventor
{
    /// <summary>
    /// A singleton object factory that supports a single instance 
    /// of the class used to return the FileServices for the application.
    /// </summary>
    public sealed class FileReferenceServiceSingleton : IFileReferenceServiceSingleton
    {
        /// <summary>
        /// Created lazily on first GetInstance. There is no locking, so concurrent first calls may
        /// each build a ReferenceService.
        /// </summary>
        private IFileReferenceService _instance;
        private readonly Func<IFileReferenceService> _createInstanceFunc;

        public FileReferenceServiceSingleton(
            IFileOperationProviderTypesFactory fileOperationProviderTypesFactory,
            IFrmWrapperUtilsFactory frmWrapperUtilsFactory
            )
        {
            // The factories are captured and only passed on to ReferenceService when the first
            // instance is created.
            _createInstanceFunc = () => new ReferenceService(fileOperationProviderTypesFactory, frmWrapperUtilsFactory);
        }

        public IFileReferenceService GetInstance()
        {
            if (_instance == null)
            {
                _instance = _createInstanceFunc();
            }
            return _instance;
        }
    }
}
