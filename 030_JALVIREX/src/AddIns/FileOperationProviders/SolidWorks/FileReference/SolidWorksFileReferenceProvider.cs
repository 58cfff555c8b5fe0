/*
 * Forwards reference reads and updates to the service from IFileReferenceServiceSingleton, asking
 * for the instance anew on every call. The providerPropertyManager arguments are accepted but not
 * passed on.
 */
using JALVIREX.Addins.FileServices.SolidWorks;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using System;
using System.Collections.Generic;

namespace JALVIREX.AddIns.FileOperationProviders.SolidWorks.FileReference
{
    sealed internal class SolidWorksFileReferenceProvider : IFileReferenceProvider
    {
        private readonly IFileReferenceServiceSingleton _fileReferenceServiceSingleton;

        public SolidWorksFileReferenceProvider(IFileReferenceServiceSingleton fileReferenceServiceSingleton)
        {
            // Fails at construction, so a missing singleton shows up as ArgumentNullException
            // rather than on the first call.
            _fileReferenceServiceSingleton = fileReferenceServiceSingleton ?? throw new ArgumentNullException(nameof(fileReferenceServiceSingleton));
        }

        public bool SupportsReferenceUpdates => true;

        public IGetReferencesResult GetReferences(ISourceFile file, IProviderPropertyManager providerPropertyManager)
        {
            return _fileReferenceServiceSingleton.GetInstance().GetReferences(file);
        }

        public IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references, IProviderPropertyManager providerPropertyManager)
        {
            return _fileReferenceServiceSingleton.GetInstance().UpdateReferences(file, references);
        }
    }
}
