using Autodesk.Common.Logging;
using Melvitia.Core.Contracts;
using Newtonsoft.Json;

namespace Melvitia.Core.ActivityLogger
{
    /// <summary>
    /// Writes each activity event, its payload as JSON, to the activity log (a context logger tagged
    /// "Activity").
    /// </summary>
    public sealed class LoggerActivityEventWriter : IActivityEventWriter
    {
        private readonly ILogger _logger;

        public LoggerActivityEventWriter(ILogger logger)
        {
            _logger = logger.CreateContextLogger(new[] { "Activity" });
        }

        public void WriteEvent<TPayload>(ActivityCategory category, ActivityOperation operation, TPayload payload)
        {
            _logger.Log(LogType.Info, "{category} {operation} {payload}", category, operation, JsonConvert.SerializeObject(payload));
        }
    }
}
