using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IProviderPropertyResult
    {
        string Name { get; }
        string Value { get; }
        bool IsGlobal { get; }
        TraceEventType? Status { get; }
        string StatusMessage { get; }
    }
}
