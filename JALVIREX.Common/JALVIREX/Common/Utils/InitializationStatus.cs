using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace JALVIREX.Common.Utils
{
    public enum InitializationStatus
    {
        NotInitialized,
        InProgress,
        Success,
        Warning,
        Failed
    }
}
