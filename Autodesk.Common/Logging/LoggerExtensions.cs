using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Autodesk.Common.Logging;

/// <summary>Shorter forms of <see cref="ILogger"/>'s calls: one per level, and with an exception but no tags.</summary>
public static class LoggerExtensions
{
    public static void Log(this ILogger logger, LogType logType, Exception? ex, string messageTemplate, params object[] propertyValues) =>
        logger.Log(logType, null, null, ex, messageTemplate, propertyValues);

    public static void Log(this ILogger logger, LogType logType, IEnumerable<string> tags, string messageTemplate, params object[] propertyValues) =>
        logger.Log(logType, tags, null, null, messageTemplate, propertyValues);

    public static void Log(this ILogger logger, LogType logType, IEnumerable<string> tags, Exception? ex, string messageTemplate, params object[] propertyValues) =>
        logger.Log(logType, tags, null, ex, messageTemplate, propertyValues);

    public static ILogger CreateContextLogger(this ILogger logger, params string[] tags) =>
        logger.CreateContextLogger(tags, null);

    public static IPerformanceLog CreatePerformanceLog(this ILogger logger, LogType logType, string messageTemplate, params object[] propertyValues) =>
        logger.CreatePerformanceLog(logType, null, null, messageTemplate, propertyValues);

    /// <summary>A timed entry named after the calling member, with optional tags.</summary>
    public static IPerformanceLog CreatePerformanceLog(this ILogger logger, LogType logType, IEnumerable<string>? tags = null,
        [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "") =>
        logger.CreatePerformanceLog(logType, tags, null, callerMemberName);

    /// <summary>A timed entry for a telemetry span: the span's kind goes into the custom property "ActivityKind".</summary>
    public static IPerformanceLog CreatePerformanceLog(this ILogger logger, LogType logType, IEnumerable<string> tags, ActivityKind kind,
        IEnumerable<KeyValuePair<string, string>>? customProperties, string messageTemplate, params object[] propertyValues)
    {
        var properties = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("ActivityKind", kind.ToString()) };
        if (customProperties != null)
            properties.AddRange(customProperties);
        return logger.CreatePerformanceLog(logType, tags, properties, messageTemplate, propertyValues);
    }

    /// <summary>A timed entry of kind <see cref="LogType.Performance"/>.</summary>
    public static IPerformanceLog CreatePerformanceLog(this ILogger logger, string messageTemplate, params object[] propertyValues) =>
        logger.CreatePerformanceLog(LogType.Performance, null, null, messageTemplate, propertyValues);

    public static void Trace(this ILogger logger, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Trace, messageTemplate, propertyValues);

    public static void Debug(this ILogger logger, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Debug, messageTemplate, propertyValues);

    public static void Info(this ILogger logger, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Info, messageTemplate, propertyValues);

    public static void Info(this ILogger logger, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, params object[] propertyValues) =>
        logger.Log(LogType.Info, customProperties, messageTemplate, propertyValues);

    public static void Information(this ILogger logger, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Info, messageTemplate, propertyValues);

    public static void LogInformation(this ILogger logger, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Info, messageTemplate, propertyValues);

    public static void Information(this ILogger logger, IEnumerable<string> tags, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Info, tags, null, messageTemplate, propertyValues);

    public static void Warn(this ILogger logger, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Warn, messageTemplate, propertyValues);

    public static void Warn(this ILogger logger, Exception? ex, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Warn, null, null, ex, messageTemplate, propertyValues);

    public static void Warning(this ILogger logger, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Warn, messageTemplate, propertyValues);

    public static void Warning(this ILogger logger, Exception? ex, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Warn, null, null, ex, messageTemplate, propertyValues);

    public static void Error(this ILogger logger, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Error, messageTemplate, propertyValues);

    public static void Error(this ILogger logger, IEnumerable<string> tags, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Error, tags, null, messageTemplate, propertyValues);

    public static void Error(this ILogger logger, Exception? ex, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Error, null, null, ex, messageTemplate, propertyValues);

    public static void LogTrace(this ILogger logger, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Trace, messageTemplate, propertyValues);

    public static void LogVerbose(this ILogger logger, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Verbose, messageTemplate, propertyValues);

    public static void LogDebug(this ILogger logger, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Debug, messageTemplate, propertyValues);

    public static void LogDebug(this ILogger logger, Exception? ex, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Debug, null, null, ex, messageTemplate, propertyValues);

    public static void LogInfo(this ILogger logger, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Info, messageTemplate, propertyValues);

    public static void LogWarning(this ILogger logger, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Warn, messageTemplate, propertyValues);

    public static void LogWarning(this ILogger logger, Exception? ex, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Warn, null, null, ex, messageTemplate, propertyValues);

    public static void LogError(this ILogger logger, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Error, messageTemplate, propertyValues);

    public static void LogError(this ILogger logger, Exception? ex, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Error, null, null, ex, messageTemplate, propertyValues);

    public static void LogError(this ILogger logger, IEnumerable<string> tags, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Error, tags, null, messageTemplate, propertyValues);

    /// <summary>An error entry, with the exception when there is one.</summary>
    public static void LogErrorWithPossibleException(this ILogger logger, Exception? ex, string messageTemplate, params object[] propertyValues) => logger.Log(LogType.Error, null, null, ex, messageTemplate, propertyValues);
}
