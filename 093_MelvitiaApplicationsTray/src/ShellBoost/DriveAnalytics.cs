/*
 * Turns a mounted drive's lock and download events into analytics records sent through the
 * injected analytics object. The constructor attaches the handlers, so events are reported from
 * construction until Dispose detaches them. A download start stores a timestamp per path in a
 * shared concurrent dictionary. A later success or failure for the same path removes that entry
 * and sends the elapsed time. Lock events are reported only for implicit locks, tagged with the
 * drive type and the file extension.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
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
    /// Subscribes to a set of <see cref="IMountedDrive"/> events and sends corresponding analytics via the injected <see cref="IAnalytics"/> object.
    /// </summary>
    internal sealed class DriveAnalytics : IDriveAnalytics, IDisposable
    {
        #region Private

        private readonly IAnalytics _analytics;
        private readonly IMountedDrive _drive;
        /// <summary>
        /// Holds at most one pending start time per path; an entry lives from a download start
        /// until that path's success or failure removes it.
        /// </summary>
        private readonly ConcurrentDictionary<FileSystemPath, DateTime> _fileOperationTimings = new ConcurrentDictionary<FileSystemPath, DateTime>();

        #endregion //Private

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="DriveAnalytics"/>.
        /// 
        /// This constructor intentionally non-public. All instances should be 
        /// created through the <see cref="DriveAnalyticsFactory"/>
        /// </summary>
        /// <param name="drive"></param>
        /// <param name="analytics"></param>
        internal DriveAnalytics(IMountedDrive drive, IAnalytics analytics)
        {
            Check.IsNotNull(drive, nameof(drive));
            Check.IsNotNull(analytics, nameof(analytics));

            _drive = drive;
            _analytics = analytics;

            // Handlers are attached here rather than by the caller, so an instance starts
            // receiving drive events as soon as it exists.
            SubscribeEvents();
        }

        #endregion //Constructor

        #region Event Subscriptions

        private void SubscribeEvents()
        {
            _drive.LockObtained += Drive_LockObtained;
            _drive.LockFailed += Drive_LockFailed;
            _drive.DownloadStarted += Drive_DownloadStarted;
            _drive.DownloadCompleted += Drive_DownloadCompleted;
            _drive.DownloadFailed += Drive_DownloadFailed;
        }

        private void UnsubscribeEvents()
        {
            _drive.LockObtained -= Drive_LockObtained;
            _drive.LockFailed -= Drive_LockFailed;
            _drive.DownloadStarted -= Drive_DownloadStarted;
            _drive.DownloadCompleted -= Drive_DownloadCompleted;
            _drive.DownloadFailed -= Drive_DownloadFailed;
        }

        private void Drive_DownloadStarted(object sender, Melvitia.FileSystem.Common.Contracts.Notifications.FileSystemItemEventArgs e)
        {
            // The indexer overwrites rather than adds, so a second start for the same path before
            // it finishes restarts the clock. For example, starts at 10:00:00 and 10:00:03
            // followed by a success at 10:00:05 report 2 seconds.
            _fileOperationTimings[e.Path] = DateTime.Now;
            _analytics.SendUploadOrDownloadAnalytic(new UploadDownloadAnalyticsDto(new AnalyticsDto("FileDownloadStarted", e.Path.ToString(), _drive.Settings.DriveType)));
        }
        private void Drive_DownloadCompleted(object sender, Melvitia.FileSystem.Common.Contracts.Notifications.FileSystemItemEventArgs e)
        {
            ProcessDownloadCompletionEvents("FileDownloadSuccess", e);
        }

        private void Drive_DownloadFailed(object sender, Melvitia.FileSystem.Common.Contracts.Notifications.DownloadFailureEventArgs e)
        {
            // Failures go through the same path as successes, but the drive's exception is passed
            // on so the analytics record carries it.
            ProcessDownloadCompletionEvents("FileDownloadFailure", e, e.Exception);
        }

        private void ProcessDownloadCompletionEvents(string eventName, Melvitia.FileSystem.Common.Contracts.Notifications.FileSystemItemEventArgs args, Exception ex = null)
        {
            // TryRemove means a completion with no recorded start sends nothing, such as a
            // download begun before this instance subscribed. A repeated completion for the same
            // path also sends nothing, because the first one already removed the entry.
            if (_fileOperationTimings.TryRemove(args.Path, out var creationTime))
            {
                // Duration is the current local time minus the stored start, measured with the
                // same clock that Drive_DownloadStarted used.
                _analytics.SendUploadOrDownloadAnalytic(new UploadDownloadAnalyticsDto(new AnalyticsDto(eventName, args.Path.ToString(), _drive.Settings.DriveType, duration: DateTime.Now - creationTime, exception: ex)));
            }
        }

        private void Drive_LockFailed(object sender, Melvitia.FileSystem.Common.Contracts.Notifications.LockFailureEventArgs e)
        {
            // We only send analytics for failed implicit locks.
            if (!e.IsImplicit)
            {
                return;
            }

            // The failure event is built the same way as the obtained event, and the exception is
            // attached when it is sent.
            AnalyticsEvent analyticEvent = CreateFileBasedShellEvent(e.File, "ImplicitLockFailed");

            _analytics.AttachExceptionDataToAnalyticEventAndSend(analyticEvent, e.Exception);
        }

        private void Drive_LockObtained(object sender, Melvitia.FileSystem.Common.Contracts.Notifications.LockObtainedEventArgs e)
        {
            // We only send analytics for implicit locks.
            if (!e.IsImplicit)
            {
                return;
            }

            AnalyticsEvent analyticEvent = CreateFileBasedShellEvent(e.File, "ImplicitLockObtained");

            _analytics.TrackEvent(analyticEvent);
        }

        private AnalyticsEvent CreateFileBasedShellEvent(FilePath filePath, string eventName)
        {
            // The extension is taken once and used both as the event's label and as a custom
            // dimension.
            var ext = new FileInfo(filePath).GetAnalyticsFileExtension();
            var ev = new AnalyticsEvent("Shell", eventName, ext)
            {
                CustomDimensions =
                {
                    { AnalyticsCustomDimensions.DriveType, _drive.Settings.DriveType },
                    { AnalyticsCustomDimensions.FileExtension, ext }
                }
            };

            return ev;
        }

        #endregion //Event Subscriptions

        #region IDisposable implementation

        /// <summary>
        /// Detaching the handlers stops further reporting; until this runs, the drive's event lists
        /// keep this instance reachable.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribe from any events bound during construction
            UnsubscribeEvents();
        }

        #endregion //IDisposable implementation
    }
}
