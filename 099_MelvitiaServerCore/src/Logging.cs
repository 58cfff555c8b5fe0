using System.Diagnostics.CodeAnalysis;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Server.Core.Utils.LoggingInterfaces;

namespace Melvitia.Server.Core.Utils
{
    /// <summary>
    /// Process-wide access to the core logger; every accessor returns null until Initialize is
    /// called.
    /// </summary>
    public static class Logging
    {
        private static ICoreLogger _iCoreLogger;

        public enum Category
        {
            /// <summary>
            /// Core for loggings that do not belong to any specific areas.
            /// </summary>
            Core,

            /// <summary>
            /// For logging related to DataSource Factories called by Melvitia Fuse - Client.
            /// </summary>
            CallDSFactory,

            /// <summary>
            /// For logging related to DataSource Instances called by Melvitia Fuse - Client.
            /// </summary>
            CallDSInstance,

            /// <summary>
            /// For logging related to call to the Bridge from Melvitia Fuse - Client.
            /// </summary>
            CallDSBridge,

            /// <summary>
            /// These categories carry no description of their own.
            /// </summary>
            DSFactory,
            DSInstance,
            DSBridge,
            Performance,

            /// <summary>
            /// For logging related to Pending Task.
            /// </summary>
            PendingTask,

            /// <summary>
            /// For logging related to incoming requests.
            /// </summary>
            IncomingRequest,

            /// <summary>
            /// For logging related to outgoing requests.
            /// </summary>
            OutgoingRequest,
        }

        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Debug")]
        public static void Initialize(ICoreLogger logger)
        {
            // Only the first call takes effect; later calls, including ones with a different
            // logger, are ignored, and a null argument leaves the way open for a later call.
            if (_iCoreLogger == null)
            {
                _iCoreLogger = logger;
            }
        }

        /// <summary>
        /// Gets the Fuse logging mechanism
        /// </summary>
        public static ILogger Logger => _iCoreLogger?.Logger;

        /// <summary>
        /// Gets the ADP logging mechanism
        /// </summary>
        public static IAdpLogger AdpLogger => _iCoreLogger?.AdpLogger;

        /// <summary>
        /// Gets the Request logging mechanism
        /// </summary>
        public static IRequestLogger RequestLogger => _iCoreLogger?.RequestLogger;
    }
}
