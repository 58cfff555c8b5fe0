using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace JALVIREX.Common.Utils
{
    public interface IAddInStore
    {
        IEnumerable<Contracts.AddIns.IAddInToken> FindAddIns(Type typeOfAddIn);
    }
}
