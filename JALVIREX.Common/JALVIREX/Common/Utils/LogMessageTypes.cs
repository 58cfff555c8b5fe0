using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace JALVIREX.Common.Utils
{
    [Flags]
    public enum LogMessageTypes
    {
        None = 0,
        Trace = 1,
        Standard = 2,
        Custom = 4,
        CustomBegin = 8,
        CustomEnd = 16
    }
}
