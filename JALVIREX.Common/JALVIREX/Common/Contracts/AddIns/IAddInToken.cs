using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace JALVIREX.Common.Contracts.AddIns
{
    public interface IAddInToken
    {
        string UniqueId { get; }
        string Name { get; }
        T Activate<T>(IAddInProcess process);
    }
}
