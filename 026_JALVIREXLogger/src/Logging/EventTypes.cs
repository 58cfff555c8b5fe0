using System;

namespace JALVIREX.Logger.Logging
{
    /// <summary>
    /// The set of event types a rolling log writes; one bit per TraceEventType value it takes.
    /// </summary>
    [Flags]
    public enum EventTypes
    {
        None = 0,
        Critical = 1,
        Error = 2,
        Warning = 4,
        Information = 8,
        Verbose = 16,
        All = Critical | Error | Warning | Information | Verbose
    }
}
