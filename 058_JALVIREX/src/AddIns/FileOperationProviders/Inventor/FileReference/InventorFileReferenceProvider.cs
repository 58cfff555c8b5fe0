/*
 * Passes each reference read and update straight to the service instance returned by the injected
 * singleton holder, adding no state, checks or result handling of its own. The holder is asked for
 * its instance on every call, so both methods use whatever instance it returns at that moment.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.FileServices.Inventor;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;

using System;
using System.Collections.Generic;

namespace JALVIREX.AddIns.FileOperationProviders.Inventor.FileReference
{
    internal sealed class InventorFileReferenceProvider : IFileReferenceProvider
    {
        private readonly IFileReferenceServiceSingleton _fileReferenceServiceSingleton;

        public InventorFileReferenceProvider(IFileReferenceServiceSingleton fileReferenceServiceSingleton)
        {
            // A missing holder fails here at construction, not later on the first reference
            // request.
            _fileReferenceServiceSingleton = fileReferenceServiceSingleton ??
                                             throw new ArgumentNullException(nameof(fileReferenceServiceSingleton));
        }

        public bool SupportsReferenceUpdates => true;

        public IGetReferencesResult GetReferences(ISourceFile file, IProviderPropertyManager providerPropertyManager) => _fileReferenceServiceSingleton.GetInstance().GetReferences(file, providerPropertyManager);

        public IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references, IProviderPropertyManager providerPropertyManager) => _fileReferenceServiceSingleton.GetInstance().UpdateReferences(file, references, providerPropertyManager);
    }
}
