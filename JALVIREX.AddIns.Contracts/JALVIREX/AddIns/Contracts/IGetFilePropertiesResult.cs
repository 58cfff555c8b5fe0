using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IGetFilePropertiesResult
    {
        IEnumerable<IFileProperty> FileProperties { get; }
        IEnumerable<IProviderPropertyResult> ResultProperties { get; }
        ProcessedStatus ProcessedStatus { get; }
        Exception Exception { get; }
    }
}
