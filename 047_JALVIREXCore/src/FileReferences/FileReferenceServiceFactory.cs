/*
 * Creates file reference services on demand. The constructor captures the helper factory, provider
 * types and add-in factory in a closure. Each CreateFileReferenceService call then pairs those
 * fixed dependencies with the CoreOperationManager passed in.
 */
using JALVIREX.Core.Contracts;
using JALVIREX.Core.Internal;
using System;

namespace JALVIREX.Core.FileReferences
{
    internal sealed class FileReferenceServiceFactory : IFileReferenceServiceFactory
    {
        private readonly Func<CoreOperationManager, IFileReferenceService> _createFunc;

        public FileReferenceServiceFactory(IGetReferencesHelperFactory getReferencesHelperFactory, JALVIREX.Core.Contracts.IFileOperationProviderTypes providerTypes, JALVIREX.Core.Contracts.ICoreAddInFactory providerFactory)
        {
            _createFunc = coreOpsMngr => new FileReferenceService(getReferencesHelperFactory, providerTypes, providerFactory, coreOpsMngr);
        } 

        public IFileReferenceService CreateFileReferenceService(CoreOperationManager coreOpsMngr)
        {
            return _createFunc(coreOpsMngr);
        }
    }
}
