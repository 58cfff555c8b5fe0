using System.Collections.Generic;
using Autodesk.Common.Logging;

namespace Melvitia.Applications.Tray.Utilities.Logging
{
    /// <summary>
    /// A timed log entry of the tray's logger: the execution id, when there is one, is added to its
    /// custom properties.
    /// </summary>
    internal sealed class PerformanceLogDistributor : IPerformanceLog
    {
        private readonly IPerformanceLog _performanceLog;

        public PerformanceLogDistributor(PerformanceLogFactory factory, ILogger logger, string? executionId,
            LogType logType, IEnumerable<string>? tags, IEnumerable<KeyValuePair<string, string>>? customProperties,
            string? messageTemplate, params object?[] propertyValues)
        {
            var properties = new List<KeyValuePair<string, string>>();
            if (customProperties != null)
            {
                properties.AddRange(customProperties);
            }

            if (executionId != null)
            {
                properties.Add(new KeyValuePair<string, string>("ExecutionId", executionId));
            }

            _performanceLog = factory.Create(logger, logType, tags, properties, messageTemplate, propertyValues);
        }

        public void AddCustomProperties(IEnumerable<KeyValuePair<string, string>> customProperties)
        {
            _performanceLog.AddCustomProperties(customProperties);
        }

        public void Dispose()
        {
            _performanceLog.Dispose();
        }
    }
}
