using System;
using System.Collections.Generic;

namespace Autodesk.Common.Logging;

/// <summary>
/// A structured logger: a message template with positional property values, tags and custom
/// properties. Context loggers add their tags and properties to every entry.
/// </summary>
public interface ILogger
{
    void Log(LogType logType, string messageTemplate, params object[] propertyValues);

    void Log(LogType logType, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues);

    void Log(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues);

    void Log(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, Exception ex, string messageTemplate, params object[] propertyValues);

    /// <summary>Starts a timed entry, written when the returned log is disposed.</summary>
    IPerformanceLog CreatePerformanceLog(LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues);

    /// <summary>A logger that adds the given tags and properties to every entry of this one.</summary>
    ILogger CreateContextLogger(IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>>? contextProperties = null);

    /// <summary>A logger holding the tags and properties of both loggers.</summary>
    ILogger MergeLoggers(ILogger sourceLogger);
}
