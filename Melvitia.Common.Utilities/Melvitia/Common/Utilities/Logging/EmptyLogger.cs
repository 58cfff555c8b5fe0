using System;
using System.Collections.Generic;
using Autodesk.Common.Logging;

namespace Melvitia.Common.Utilities.Logging;

/// <summary>A logger that writes nothing, for programs that report on the console instead.</summary>
public sealed class EmptyLogger : ILogger
{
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

    public IPerformanceLog CreatePerformanceLog(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues)
        => new EmptyPerformanceLog();

    public ILogger CreateContextLogger(IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> contextProperties) => this;

    public ILogger MergeLoggers(ILogger sourceLogger) => this;
}
