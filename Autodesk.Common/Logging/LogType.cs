namespace Autodesk.Common.Logging;

/// <summary>
/// The kind of a log entry: its severity, or one of the special streams (performance, telemetry,
/// usage, event log). The second names are the same levels under their other spellings.
/// </summary>
public enum LogType
{
    Trace,
    Debug,
    Info,
    Warn,
    Error,
    Fatal,
    Performance,
    Telemetry,
    Usage,
    Event,
    Exception,

    Verbose = Trace,
    Information = Info,
    Warning = Warn,
    Critical = Fatal,
    VERBOSE = Trace,
    EventLog = Event,
    MethodEnterExit = Trace,
    Communication = Debug,
    Operation = Info,
}
