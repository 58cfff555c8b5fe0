/*
 * Holds one analytics object and builds a DriveAnalytics for each drive it is given, so every
 * drive reports through that same shared instance.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Server.Core;
using Melvitia.VirtualFileSystem.Contracts;

namespace Melvitia.Applications.Tray.ShellBoost
{
    /// <summary>
    /// Factory class to create <see cref="IDriveAnalytics"/> instances.
    /// </summary>
    internal sealed class DriveAnalyticsFactory : IDriveAnalyticsFactory
    {
        #region Private

        private readonly IAnalytics _analytics;

        #endregion //Private

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="DriveAnalyticsFactory"/>
        /// </summary>
        public DriveAnalyticsFactory(IAnalytics analytics)
        {
            Check.IsNotNull(analytics, nameof(analytics));

            _analytics = analytics;
        }

        #endregion //Constructor

        #region IDriveAnalyticsFactory implementation

        public IDriveAnalytics CreateAnalyticsForDrive(IMountedDrive drive)
        {
            Check.IsNotNull(drive, nameof(drive));

            // Each call returns a new instance that is already subscribed to the drive. Calling
            // twice for one drive makes two subscribers, and each sends its own analytics. Each
            // instance keeps its subscription until it is disposed.
            return new DriveAnalytics(drive, _analytics);
        }
        #endregion //IDriveAnalyticsFactory implementation
    }
}
