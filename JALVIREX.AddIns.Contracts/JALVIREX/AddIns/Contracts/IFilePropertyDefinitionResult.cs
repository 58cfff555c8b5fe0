using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IFilePropertyDefinitionResult
    {
        IFileProperty FilePropertyDefinition { get; }
        bool Success { get; }
        Exception Exception { get; }
    }
}
