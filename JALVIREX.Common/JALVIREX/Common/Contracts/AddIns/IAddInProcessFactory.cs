using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace JALVIREX.Common.Contracts.AddIns
{
    public interface IAddInProcessFactory
    {
        IAddInProcess Create();
    }
}
