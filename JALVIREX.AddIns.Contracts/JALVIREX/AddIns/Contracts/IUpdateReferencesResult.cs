using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IUpdateReferencesResult
    {
        IEnumerable<IUpdatedFileReference> UpdatedReferences { get; }
        IEnumerable<IProviderPropertyResult> ResultProperties { get; }
        Exception Exception { get; }
    }
}
