using Autodesk.Extensions;
using Microsoft.Extensions.Logging;

namespace Autodesk.Forge.Model.Derivative.Client.Logging
{
    /// <summary>
    /// Logging service extensions.
    /// </summary>
    public static class LoggerExtensions
    {
        /// <summary>
        /// Extension to log debug with Event Id.
        /// </summary>
        /// <param name="logger"><see cref="ILogger"/> to log on.</param>
        /// <param name="id">Logging event id</param>
        /// <param name="message">Message to log.</param>
        /// <param name="args">Arguments used in formatting for the log message.</param>
        public static void LogDebug(this ILogger logger, LogId id, string message, params object[] args) 
        {
            Check.IsNotNull(logger, nameof(logger));
            // The EventId takes its number and name from the enum's attribute, so all entries
            // share the ModelDerivativeId base.
            logger.LogDebug(new EventId(EventIdEnum<LogId>.GetId(id), EventIdEnum<LogId>.GetName(id)), message, args);
        }
    }
}
