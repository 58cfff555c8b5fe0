using System.Collections.Generic;
using Autodesk.Common.Logging;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    /// <summary>
    /// Creates the timed log entries of the tray's logger.
    /// </summary>
    internal class PerformanceLogFactory
    {
        public virtual IPerformanceLog Create(ILogger logger, LogType logType, IEnumerable<string>? tags,
            IEnumerable<KeyValuePair<string, string>>? customProperties, string? messageTemplate,
            params object?[] propertyValues)
        {
            return new PerformanceLog(logger, logType, tags, customProperties, messageTemplate, propertyValues);
        }
    }
}
