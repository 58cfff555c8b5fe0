using Autodesk.Common.Logging;

namespace Autodesk.DesktopConnector.DataSources.API.CoreServices
{
    /// <summary>
    /// Holds the logger for the call in progress, so code without a logger reference can still
    /// reach one.
    /// </summary>
    public static class Logging
    {
        /// <summary>
        /// Keeps track of the reference count so that we can properly cleanup the static logger
        /// </summary>
        private static int _referenceCount = 0;

        /// <summary>
        /// The most recent Begin replaces the logger even while an earlier caller is still active.
        /// The count is a plain increment with no locking.
        /// </summary>
        internal static void Begin(ILogger logger)
        {
            _referenceCount++;
            _logger = logger;
        }

        /// <summary>
        /// The logger is cleared only when every Begin has been matched by an End. A missing End
        /// leaves the logger set, and an extra End drives the count below zero, after which the
        /// logger is not cleared until the count returns to zero.
        /// </summary>
        internal static void End()
        {
            _referenceCount--;
            if (_referenceCount == 0)
                _logger = null;
        }

        private static ILogger _logger;
        public static ILogger Logger
        {
            get
            {
                return _logger;
            }
        }
    }
}
