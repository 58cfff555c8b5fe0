/*
 * Shows user-facing feedback for a mounted drive's failures. The constructor subscribes to the
 * drive's download-failure and lock-failure events, and Dispose detaches them. A download failure
 * becomes a desktop notification holding the exception message and a shortened file path. An
 * implicit lock failure becomes a message box whose title and text depend on the exception type.
 * Explicit lock failures and permission failures produce nothing.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using Autodesk.Common.Windows;
using Autodesk.Common.Windows.Win32;
using static Autodesk.Common.Windows.Win32.NativeMethods;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Server.Core;
using Melvitia.VirtualFileSystem.Contracts;
using Autodesk.Extensions;
using Autodesk.Common.Logging;
using Melvitia.Common.Utilities;
using Melvitia.FileSystem.Common.Contracts.Notifications;
using IInteractive = Melvitia.Common.Contracts.Interfaces.IInteractive;

namespace Melvitia.Applications.Tray.ShellBoost
{
    /// <summary>
    /// Subscribes to a set of <see cref="IMountedDrive"/> events and sends various notifications to the user depending on the received events. 
    /// </summary>
    internal sealed class DriveErrorHandler : IDriveErrorHandler, IDisposable
    {
        #region Private

        private readonly IInteractive _interactiveHandler;
        private readonly IDesktopNotificationService _desktopNotificationService;
        private readonly IMountedDrive _drive;

        #endregion //Private

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="DriveErrorHandler"/>.
        /// 
        /// This constructor intentionally non-public. All instances should be 
        /// created through the <see cref="DriveErrorHandlerFactory"/>
        /// </summary>
        internal DriveErrorHandler(IMountedDrive drive, IInteractive interactiveHandler, IDesktopNotificationService desktopNotificationService)
        {
            Check.IsNotNull(drive, nameof(drive));
            Check.IsNotNull(interactiveHandler, nameof(interactiveHandler));
            Check.IsNotNull(desktopNotificationService, nameof(desktopNotificationService));

            _drive = drive;
            _interactiveHandler = interactiveHandler;
            _desktopNotificationService = desktopNotificationService;

            // Subscribing inside the constructor means notifications can appear as soon as the
            // handler exists.
            SubscribeEvents();
        }

        #endregion //Constructor

        #region Event handlers
        private void SubscribeEvents()
        {
            _drive.LockFailed += Drive_LockFailed;
            _drive.DownloadFailed += Drive_DownloadFailed;
        }

        private void UnsubscribeEvents()
        {
            _drive.LockFailed -= Drive_LockFailed;
            _drive.DownloadFailed -= Drive_DownloadFailed;
        }

        #endregion //Event handlers

        #region IDisposable implementation

        public void Dispose()
        {
            UnsubscribeEvents();
        }

        #endregion //IDisposable implementation

        #region Private methods

        /// <summary>
        /// Declares the Windows shell API function that compacts a path to a character limit by
        /// inserting an ellipsis.
        /// </summary>
        private static class NativeMethods
        {
            [DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
            public static extern bool PathCompactPathEx([Out] StringBuilder pszOut, string szPath, int cchMax, int dwFlags);
        }

        private static string PathShortener(string path, int length)
        {
            // The buffer gets one extra character beyond the limit. This leaves room for the
            // terminating null that the native call writes.
            var sb = new StringBuilder(length + 1);
            // The Windows call counts the terminating null within cchMax, so a length of 80 yields
            // at most 79 visible characters.
            NativeMethods.PathCompactPathEx(sb, path, length, 0);
            return sb.ToString();
        }
        private void Drive_DownloadFailed(object sender, DownloadFailureEventArgs e)
        {
            // The full file path is compacted to fit the 80-character limit before it is shown in
            // the notification.
            _desktopNotificationService.ShowNotification(new DesktopNotificationProperties(Resources.DownloadFailedNotification, e.Exception.Message, PathShortener(e.File.Value, 80)));
        }

        /// <summary>
        /// Checks run in a fixed order. A failure that is not implicit, or that carries a
        /// PermissionException, shows nothing. Otherwise the general title and text apply unless a
        /// more specific exception type matches. A LockException switches to the other-user texts.
        /// An ExpectedIOException with the LongPath code switches to the long-path title and the
        /// long-path description.
        /// </summary>
        private void Drive_LockFailed(object sender, LockFailureEventArgs e)
        {
            if (!e.IsImplicit)
            {
                return;
            }

            if (e.Exception is PermissionException)
            {
                return;
            }

            string messageFormat = Resources.ImplicitLockGeneralFailure;
            string title = Resources.ImplicitLockGeneralFailureTitle;

            if (e.Exception is LockException)
            {
                messageFormat = Resources.ImplicitLockOtherUserFailure;
                title = Resources.ImplicitLockOtherUserTitle;
            }
            else if (e.Exception is ExpectedIOException expectedIoError && expectedIoError.StrongErrorCode == IOErrorCode.LongPath)
            {
                title = Resources.ImplicitLockLongPathFailureTitle;
                messageFormat = Melvitia.Core.Properties.Resources.LockLongPathErrorDescription;
            }


            // Only the file name, not its folder, is put into the chosen format. For example, a
            // failure on a file named plan.dwg inserts just "plan.dwg".
            var message = string.Format(CultureInfo.InvariantCulture, messageFormat, new FileInfo(e.File).Name);

            // The desktop window is passed as the owner because the event carries no window of its
            // own.
            _interactiveHandler.ShowMessage(Autodesk.Common.Windows.Win32.NativeMethods.Windows.GetDesktopWindow(), title, message);
        }

        #endregion //Private methods
    }
}
