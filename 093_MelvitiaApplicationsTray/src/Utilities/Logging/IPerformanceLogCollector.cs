/*
 * Performance logging. The factory binds a logger, execution id, log type, tags, initial
 * properties and a message. The collector then logs a final result with its own properties and
 * message template.
 */
using System.Collections.Generic;
using Autodesk.Common.Logging;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    internal interface IPerformanceLogCollector
    {
        void LogFinalResult(IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, object[] propertyValues);
    }

    internal interface IPerformanceLogCollectorFactory
    {
        IPerformanceLogCollector Create(ILogger logger, string executionId, LogType logType, IEnumerable<string> tags, IEnumerable<KeyValuePair<string, string>> customProperties, string messageTemplate, object[] propertyValues);
    }
}
