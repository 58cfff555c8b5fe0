using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IUpdateFilePropertiesResult
    {
        IEnumerable<IUpdatedFileProperty> UpdatedFileProperties { get; }
        IEnumerable<IProviderPropertyResult> ProviderPropertyResults { get; }
        ProcessedStatus ProcessedStatus { get; }
        Exception Exception { get; }
    }
}
