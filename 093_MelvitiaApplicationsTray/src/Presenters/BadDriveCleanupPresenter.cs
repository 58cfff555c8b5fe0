/*
 * Shows the error dialogs raised when a drive cannot be mounted or registered, and a desktop
 * notification when one cannot be unmounted. Each dialog method switches to the UI thread and
 * builds a message box through CreateStandardMessageBoxBuilder, which formats the short product
 * name into the title, subtitle and text. The method then appends hyperlinks or item lines and
 * hands the builder to ShowDialogThenLaunchBadDrivesHelpThenShutdown. That helper blocks until the
 * user dismisses the box, opens the bad-drive cleanup help page and then raises the application
 * exiting event, so each dialog path ends by asking the application to exit. The unmount case only
 * posts a notification and leaves the application running.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Autodesk.Common.IO;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using static Melvitia.Applications.Tray.Dialogs.MessageBox.MessageBoxBuilder;
using Melvitia.Applications.Tray.Implementations;
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Branding.Properties;
using Melvitia.Common.Contracts.Interfaces;
using Directory = System.IO.Directory;

namespace Melvitia.Applications.Tray.Presenters
{
    /// <remarks>
    /// Using CultureInfo.CurrentUICulture to properly select localized resource files
    /// </remarks>
    sealed class BadDriveCleanupPresenter : IBadDriveCleanupPresenter
    {
        readonly IUserInterfaceContext _uiContext;
        readonly IApplicationEventsInvoker _applicationEventsInvoker;
        readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;
        readonly IShowUrlCommandFactory _showUrlCommandFactory;
        readonly IDesktopNotificationService _desktopNotificationService;
        /// <summary>
        /// Caps how many unexpected items get their own linked line; any beyond this are summarized
        /// by a count instead.
        /// </summary>
        const int _maxShowableItems = 20;
        /// <summary>
        /// Plain text placed before each unexpected item's link, so each item reads as a bulleted
        /// line.
        /// </summary>
        const string _bulletPointPrefix = "•  ";
        const string _ellipsisLine = "...";

        public BadDriveCleanupPresenter(
            IUserInterfaceContext uiContext,
            IApplicationEventsInvoker applicationEventsInvoker,
            IMessageBoxBuilderFactory messageBoxBuilderFactory,
            IShowUrlCommandFactory showUrlCommandFactory,
            IDesktopNotificationService desktopNotificationService)
        {
            _uiContext = uiContext;
            _applicationEventsInvoker = applicationEventsInvoker;
            _messageBoxBuilderFactory = messageBoxBuilderFactory;
            _showUrlCommandFactory = showUrlCommandFactory;
            _desktopNotificationService = desktopNotificationService;
        }

        /// <inheritdoc />
        public void ShowDriveMountFailed()
        {
            // Message boxes must be built and shown on the UI thread, so the whole dialog flow,
            // including the blocking show and the exit that follows, runs inside this callback.
            _uiContext.ExecuteOnUIThread(() =>
            {
                IMessageBoxBuilder messageBoxBuilder = CreateStandardMessageBoxBuilder(
                    Properties.Resources.DriveMountFailureTitle,
                    Properties.Resources.DriveMountFailureSubtitle,
                    Properties.Resources.DriveMountFailureText);

                // Appended after the standard text, so the help link appears below the explanation
                // and above the Shutdown button.
                AddResettingDesktopConnectorLinkText(messageBoxBuilder);
                ShowDialogThenLaunchBadDrivesHelpThenShutdown(messageBoxBuilder, "Drive mount failure");
            });
        }

        /// <inheritdoc />
        public void ShowUnableToRegisterDrive()
        {
            _uiContext.ExecuteOnUIThread(() =>
            {
                IMessageBoxBuilder messageBoxBuilder = CreateStandardMessageBoxBuilder(
                    Properties.Resources.UnableToRegisterDriveTitle,
                    Properties.Resources.UnableToRegisterDriveSubtitle,
                    Properties.Resources.UnableToRegisterDriveText);

                AddResettingDesktopConnectorLinkText(messageBoxBuilder);
                ShowDialogThenLaunchBadDrivesHelpThenShutdown(messageBoxBuilder, "Unable to register drive");
            });
        }

        /// <inheritdoc />
        public void ShowUnableToRegisterDriveNotEmpty(FolderPath folderPath)
        {
            _uiContext.ExecuteOnUIThread(() =>
            {
                IMessageBoxBuilder messageBoxBuilder = CreateStandardMessageBoxBuilder(
                    Properties.Resources.UnableToRegisterDriveNotEmptyTitle,
                    Properties.Resources.UnableToRegisterDriveNotEmptySubtitle,
                    Properties.Resources.UnableToRegisterDriveNotEmptyText);

                string linkText = string.Format(
                    CultureInfo.CurrentUICulture,
                    Properties.Resources.UnableToRegisterDriveLinkText);

                string folderPathHyperLink = Directory.GetParent(folderPath).FullName; //Show the Drive as the containing folder instead of the Drive itself to be more clear

                // The visible link text is the full folder path but the link opens its parent
                // folder, and linkText is placed as plain text before the link on the same rich
                // text line.
                AddRichTextHyperLink(messageBoxBuilder, folderPath.ToString(), folderPathHyperLink, linkText);
                ShowDialogThenLaunchBadDrivesHelpThenShutdown(messageBoxBuilder, "Drive workspace not empty on registration");
            });
        }

        /// <inheritdoc />
        public void ShowUnableToRegisterDriveUnexpectedItems(IEnumerable<FileSystemPath> unexpectedItemPaths)
        {
            _uiContext.ExecuteOnUIThread(() =>
            {
                IMessageBoxBuilder messageBoxBuilder = CreateStandardMessageBoxBuilder(
                    Properties.Resources.UnableToRegisterDriveUnexpectedItemsTitle,
                    Properties.Resources.UnableToRegisterDriveUnexpectedItemsSubtitle,
                    Properties.Resources.UnableToRegisterDriveUnexpectedItemsText);

                // Only the first 20 paths become lines, each one a bullet followed by the path as
                // a link that opens the path's parent folder.
                foreach (var filePath in unexpectedItemPaths.Take(_maxShowableItems))
                {
                    string parentPath = Directory.GetParent(filePath).FullName; //Show the Drive as the containing folder instead of the Drive itself to be more clear

                    AddRichTextHyperLink(messageBoxBuilder, filePath.ToString(), parentPath, _bulletPointPrefix);
                }

                // Count() walks the whole sequence again, so the difference is the number of items
                // left out. For example, 25 paths give 5, while 20 or fewer paths give zero or a
                // negative number and add nothing.
                int missingItemCount = unexpectedItemPaths.Count() - _maxShowableItems;

                if (missingItemCount > 0)
                {
                    string expressedAsListedText = string.Format(
                        CultureInfo.CurrentUICulture,
                        Properties.Resources.UnableToRegisterDriveCutoffItemsText,
                        missingItemCount);

                    // An ellipsis line followed by the localized sentence that states how many
                    // items were not listed.
                    messageBoxBuilder.AddText(_ellipsisLine);
                    messageBoxBuilder.AddText(expressedAsListedText);
                }

                ShowDialogThenLaunchBadDrivesHelpThenShutdown(messageBoxBuilder, "Drive workspace had unexpected items on startup");
            });
        }

        /// <inheritdoc />
        public void ShowUnableToUnmountDrive(Exception exception)
        {
            // Unlike the other methods, this one neither marshals to the UI thread nor shows a
            // modal box, and it does not ask the application to exit.
            string mainMessage = Properties.Resources.UnableToUnmountDriveNotificationTitle;

            // A null exception leaves the details argument null, so the notification carries only
            // its main message.
            string exceptionDetails = exception != null
                    ? string.Format(CultureInfo.CurrentUICulture, Properties.Resources.UnableToUnmountDriveNotificationDetails, exception.Message)
                    : null;

            DesktopNotificationServiceUtils.ShowNotification(_desktopNotificationService, mainMessage, null, exceptionDetails);
        }

        /// <summary>
        /// Builds the shared dialog shape. Each format string receives the short product name as
        /// its only argument, the box comes to the front when shown, and its one OK button is
        /// labeled with the shutdown text because closing it leads to exit. The builder is returned
        /// unbuilt so that callers can append more content before building it.
        /// </summary>
        IMessageBoxBuilder CreateStandardMessageBoxBuilder(string titleFormat, string subtitleFormat, string textFormat)
        {
            var title = string.Format(
                CultureInfo.CurrentUICulture,
                titleFormat,
                Resources.ProductNameShort);

            var subtitle = string.Format(
                CultureInfo.CurrentUICulture,
                subtitleFormat,
                Resources.ProductNameShort);

            var text = string.Format(
                CultureInfo.CurrentUICulture,
                textFormat,
                Resources.ProductNameShort);

            return _messageBoxBuilderFactory.Create()
                    .AddTitle(title)
                    .AddSubTitle(subtitle)
                    .AddText(text)
                    .BringToFrontOnShow()
                    .AddOkButton(okOptions => { okOptions.SetText(Properties.Resources.Shutdown); });
        }

        /// <summary>
        /// Adds one rich text line: the optional regularText as plain text first, then
        /// hyperLinkText as a link. The link's command is created for url by the show-URL factory
        /// and opens that target when clicked.
        /// </summary>
        void AddRichTextHyperLink(IMessageBoxBuilder messageBoxBuilder, string hyperLinkText, string url, string regularText = null)
        {
            messageBoxBuilder.AddRichText(options =>
            {
                if (regularText != null)
                {
                    options.AddText(regularText);
                }

                ICommand hyperlinkCommand = _showUrlCommandFactory.Create(url);
                options.AddHyperLinkedText(hyperLinkText, hyperlinkCommand);
            });
        }

        void AddResettingDesktopConnectorLinkText(IMessageBoxBuilder messageBoxBuilder)
        {
            // Formats the short product name into the label of the reset help link.
            var linkText = string.Format(
                CultureInfo.CurrentUICulture,
                Properties.Resources.ResettingProductToDefault,
                Resources.ProductNameShort);

            AddRichTextHyperLink(
                messageBoxBuilder,
                linkText,
                "https://help.vendor.example/view/CONNECT/{0}/?guid=Cleanup_Bad_Drives");
        }

        /// <summary>
        /// ShowDialog blocks until the user closes the box, so the help page opens and the exiting
        /// event fires only afterwards. shutdownSource is passed along to say which failure caused
        /// the exit.
        /// </summary>
        void ShowDialogThenLaunchBadDrivesHelpThenShutdown(IMessageBoxBuilder messageBoxBuilder, string shutdownSource)
        {
            messageBoxBuilder.Build().ShowDialog();
            OpenCleanupBadDrivesHelpLink();
            ApplicationEventsUtils.InvokeExiting(_applicationEventsInvoker, null, shutdownSource, false);
        }

        void OpenCleanupBadDrivesHelpLink()
        {
            // Opens the same help target as the in-dialog link, right away, by executing the
            // created command with no parameter.
            _showUrlCommandFactory.Create("https://help.vendor.example/view/CONNECT/{0}/?guid=Cleanup_Bad_Drives").Execute(null);
        }
    }
}
