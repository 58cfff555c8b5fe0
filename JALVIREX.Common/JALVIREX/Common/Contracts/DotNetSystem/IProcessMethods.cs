using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace JALVIREX.Common.Contracts.DotNetSystem
{
    public interface IProcessMethods
    {
        IProcess Start(string fileName, string arguments);
    }
}
