using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace JALVIREX.Common.Contracts.DotNetSystem
{
    /// <summary>Ties started processes to the lifetime of this one.</summary>
    public interface IProcessParenter : IDisposable
    {
        void AddChildProcess(IProcess process);
    }
}
