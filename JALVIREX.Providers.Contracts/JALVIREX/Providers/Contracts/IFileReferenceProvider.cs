using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts
{
    public interface IFileReferenceProvider
    {
        bool SupportsReferenceUpdates { get; }
        IGetReferencesResult GetReferences(ISourceFile file, IProviderPropertyManager providerPropertyManager);
        IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references, IProviderPropertyManager providerPropertyManager);
    }
}
