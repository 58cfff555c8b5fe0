using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace JALVIREX.Common.Utils
{
    /// <summary>What the core reports to the caller of its initialization.</summary>
    public sealed class InitializationStatusArgs
    {
        public InitializationStatusArgs(InitializationStatus status, string information, List<Exception> warningExceptions)
        {
            Status = status;
            Information = information;
            WarningExceptions = warningExceptions ?? new List<Exception>();
        }

        public InitializationStatus Status { get; }

        public string Information { get; }

        public List<Exception> WarningExceptions { get; }
    }
}
