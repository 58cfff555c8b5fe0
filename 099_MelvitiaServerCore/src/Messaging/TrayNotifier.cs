/*
 * Routes tray balloons and information messages to a single static ITrayNotification handler that
 * is installed through SetTrayNotificationHandler; until then, every call does nothing. The public
 * overloads pick an icon and title from PostType and let a non-empty bubble title override the
 * title. They all funnel into one private method, which drops debug-only requests and otherwise
 * calls the handler under a lock.
 */
using Melvitia.Common.Utilities.Controls;
using Melvitia.Common.Utilities.Interfaces;
using TrayTooltipWindow = Melvitia.Common.Utilities.Controls.TrayTooltipWindow;
using Melvitia.Server.Core.Properties;
using System;

namespace Melvitia.Server.Core.Messaging
{
    public static class TrayNotifier
    {
        private const bool _debug_mode = false;
        /// <summary>
        /// Serializes calls into the handler, so posts from several threads reach it one at a time.
        /// </summary>
        private static readonly object _trayLock = new object();
        private static ITrayNotification _trayNotificationHandler;

        public enum PostType
        {
            Information,
            Warning,
            Error
        }

        public static void SetTrayNotificationHandler(ITrayNotification trayNotificationHandler)
        {
            _trayNotificationHandler = trayNotificationHandler;
        }

        /// <summary>
        /// Timeout defaults to int.MaxValue and is passed on unchanged to the handler.
        /// </summary>
        public static void ShowBalloon(string messageToShow, PostType type, int balloonTimeout = int.MaxValue)
        {
            ShowBalloonInternal(messageToShow, type, false, balloonTimeout, null, null);
        }

        public static void ShowBalloon(string messageToShow, PostType type, string bubbleTitle)
        {
            ShowBalloonInternal(messageToShow, type, false, int.MaxValue, null, bubbleTitle);
        }

        /// <summary>
        /// Sets debugOnly, so the request stops in ShowBalloonInternal before it reaches the
        /// handler.
        /// </summary>
        public static void ShowBalloonDebug(string messageToShow, PostType type, string bubbleTitle = null)
        {
            ShowBalloonInternal(messageToShow, type, true, int.MaxValue, bubbleTitle: bubbleTitle);
        }

        public static TrayTooltipWindow.TrayTooltipWindowDisposableMessage ShowMessage(string informationMessage)
        {
            lock (_trayLock)
            {
                // Returns null when no handler has been installed.
                return _trayNotificationHandler?.ShowMessage(informationMessage);
            }
        }

        internal static void ShowBalloonForException(Exception exception, int balloonTimeout = int.MaxValue, string bubbleMessage = null, string bubbleTitle = null)
        {
            // A null exception shows nothing; otherwise the icon is always Error and the message
            // is bubbleMessage or, failing that, exception.Message.
            if (exception == null)
                return;

            ToolTipIcon icon = ToolTipIcon.Error;

            string title = Resources.BalloonTitle_Error;
            string message = bubbleMessage ?? exception.Message;

            if (!string.IsNullOrEmpty(bubbleTitle))
            {
                title = bubbleTitle;
            }
            // Passes debugOnly as true, so it takes the same early-return path as
            // ShowBalloonDebug.
            ShowBalloonInternal(balloonTimeout, title, message, icon, true);
        }

        private static void ShowBalloonInternal(string messageToShow, PostType type, bool debugOnly, int balloonTimeout = int.MaxValue, string bubbleMessage = null, string bubbleTitle = null)
        {
            ToolTipIcon icon = ToolTipIcon.Info;

            string title = Resources.BalloonTitle_Information;
            // Information and any unlisted value keep the Info icon and title; for example,
            // Warning gives the Warning icon and Resources.BalloonTitle_Warning unless bubbleTitle
            // is non-empty.
            if (type == PostType.Warning)
            {
                icon = ToolTipIcon.Warning;
                title = Resources.BalloonTitle_Warning;
            }
            else if (type == PostType.Error)
            {
                icon = ToolTipIcon.Error;
                title = Resources.BalloonTitle_Error;
            }

            var message = bubbleMessage ?? messageToShow;

            if (!string.IsNullOrEmpty(bubbleTitle))
            {
                title = bubbleTitle;
            }
            ShowBalloonInternal(balloonTimeout, title, message, icon, debugOnly);
        }

        private static void ShowBalloonInternal(int timeout, string title, string message, ToolTipIcon iconType, bool debugOnly)
        {
            if (debugOnly)
                return;

            ShowBalloonInternal(timeout, title, message, iconType);
        }

        private static void ShowBalloonInternal(int timeout, string title, string message, ToolTipIcon iconType)
        {
            lock (_trayLock)
            {
                _trayNotificationHandler?.ShowBalloon(timeout, title, message, iconType);
            }
        }
    }
}
