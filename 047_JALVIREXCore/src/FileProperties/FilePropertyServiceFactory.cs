using System;
using JALVIREX.Core.Contracts;
using JALVIREX.Core.Internal;

namespace JALVIREX.Core.FileProperties
{
    internal sealed class FilePropertyServiceFactory : IFilePropertyServiceFactory
    {
        private readonly Func<CoreOperationManager, IFilePropertyService> _createFunc;

        public FilePropertyServiceFactory(IFileOperationProviderTypes providerTypes, ICoreAddInFactory addInFactory)
        {
            // Each call builds a new service from the dependencies captured here.
            _createFunc = coreOpsMngr => new FilePropertyService(providerTypes, addInFactory, coreOpsMngr);
        }

        public IFilePropertyService CreateFilePropertyService(CoreOperationManager coreOpsMngr)
        {
            return _createFunc(coreOpsMngr);
        }
    }
}
