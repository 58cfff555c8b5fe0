using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts.AddIns;
using JALVIREX.Common.Utils;

namespace JALVIREX.Core.Contracts
{
    public interface IFOSCoreFactory
    {
        ICoreCallback CreateCoreCallback();
    }
}
