using Microsoft.Extensions.Logging;

namespace Autodesk.Extensions.Logging
{
    public static class LoggerExtensions
    {
        /// <summary>
        /// A logger that writes every entry inside a scope holding <paramref name="callerLocation"/>.
        /// </summary>
        public static ILogger WithScope(this ILogger logger, CallerLocation callerLocation)
        {
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(callerLocation, nameof(callerLocation));
            return new ScopedLogger(logger, callerLocation);
        }
    }
}
