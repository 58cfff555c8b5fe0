namespace Autodesk.Forge.Model.Derivative.Client.Logging
{
    using Entities;
    using Extensions;
    using Extensions.Logging;
    using Http.Fluent;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// FluentExtensions for <see cref="IExtendableFluentRestClient"/>
    /// </summary>
    public static class FluentExtensions
    {
        /// <summary>
        /// Extends IExtendableFluentRestClient with logging log-points
        /// </summary>
        /// <param name="client"><see cref="IExtendableFluentRestClient"/> to log on.</param>
        /// <param name="logId">Logging event id</param>
        public static ISelectMethod BuildRequest(this IExtendableFluentRestClient client, LogId logId) 
        {
            Check.IsNotNull(client, nameof(client));
            // The LoggingIdAttribute text on the enum value becomes the request name in the REST
            // pipeline.
            return client.BuildRequest(Enum<LogId>.ToString<LoggingIdAttribute>(logId));
        }

        /// <summary>
        /// Extends IExtendableFluentRestClient with logging log-points
        /// </summary>
        /// <param name="client"><see cref="IExtendableFluentRestClient"/> to log on.</param>
        /// <param name="callerLocation">The calling location for the log statement.</param>
        /// <param name="logger">Logger to log caller info and similar items.</param>
        /// <param name="logId">Logging event id</param>
        /// <param name="logMessageTemplate">Message template.</param>
        /// <param name="logArgs">The message arguments.</param>
        public static ISelectMethod BuildRequest(this IExtendableFluentRestClient client, CallerLocation callerLocation, ILogger logger, LogId logId, string logMessageTemplate, params object[] logArgs)
        {
            Check.IsNotNull(client, nameof(client));
            Check.IsNotNull(callerLocation, nameof(callerLocation));

            // The logger is not checked here; a null logger fails in the LogDebug extension.
            logger.WithScope(callerLocation).LogDebug(logId, logMessageTemplate, logArgs);
            // Logging happens before the request is built, so the entry is written even if
            // building or sending fails later.
            return client.BuildRequest(logId);
        } 
    }
}
