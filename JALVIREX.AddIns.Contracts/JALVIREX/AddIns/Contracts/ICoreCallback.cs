using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface ICoreCallback
    {
        void StartupComplete();
    }
}
