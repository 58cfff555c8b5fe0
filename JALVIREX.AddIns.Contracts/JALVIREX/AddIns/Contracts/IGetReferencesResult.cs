using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IGetReferencesResult
    {
        IEnumerable<IFileReference> References { get; }
        IEnumerable<IProviderPropertyResult> ResultProperties { get; }
        Exception Exception { get; }
        bool IsCacheable { get; }
    }
}
