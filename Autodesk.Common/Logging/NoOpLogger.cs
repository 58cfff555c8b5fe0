using System;
using System.Collections.Generic;

namespace Autodesk.Common.Logging;

/// <summary>A logger that writes nothing, for code that needs a logger where no log is wanted.</summary>
public sealed class NoOpLogger : ILogger, IPerformanceLog
{
    public static readonly NoOpLogger Instance = new NoOpLogger();

    public void Log(LogType logType, string messageTemplate, params object[] propertyValues)
    {
    }

    public void Log(LogType logType, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
    {
    }

    public void Log(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
    {
    }

    public void Log(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, Exception ex, string messageTemplate, params object[] propertyValues)
    {
    }

    public IPerformanceLog CreatePerformanceLog(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues) => this;

    public ILogger CreateContextLogger(IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> contextProperties) => this;

    public ILogger MergeLoggers(ILogger sourceLogger) => this;

    void IPerformanceLog.AddCustomProperties(IEnumerable<KeyValuePair<string, string>> customProperties)
    {
    }

    void IDisposable.Dispose()
    {
    }
}
