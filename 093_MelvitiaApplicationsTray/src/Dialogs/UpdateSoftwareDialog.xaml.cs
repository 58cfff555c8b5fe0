/*
 * Shows an update notice in the bottom-right corner of the screen work area. The notice has an
 * optional download link, an optional additional-information link and two optional messages. The
 * window starts in a checking state that shows only a title, and callers fill it later through
 * either UpdateData overload. Each setter shows its element only when the text is not blank. The
 * window re-anchors itself after every render, resize, move or state change. The download link
 * opens the installer address and closes the window. The information link opens an absolute URL
 * directly, and for any other text it shows that text in a task dialog whose hyperlinks launch.
 */
using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Autodesk.Common.Windows.Controls.TaskDialog;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Updates;
using Melvitia.Applications.Tray.Utilities;

namespace Melvitia.Applications.Tray.Dialogs
{
    public sealed partial class UpdateSoftwareDialog : Window
    {
        private string installerLocation;
        private string whatsNewLocation;

        public UpdateSoftwareDialog()
        {
            InitializeComponent();
            ContentRendered += UpdateSoftwareDialog_ContentRendered;
            SizeChanged += UpdateSoftwareDialog_SizeChanged;
            LocationChanged += UpdateSoftwareDialog_LocationChanged;
            StateChanged += UpdateSoftwareDialog_StateChanged;

            //Convert from System.Drawing.Image to WPF image
            using (MemoryStream memory = new MemoryStream())
            {
                Properties.Resources.CDX_Application_Color_64.Save(memory, ImageFormat.Png);
                // Save leaves the stream position at the end, so it is rewound before decoding;
                // otherwise the decoder would find no data.
                memory.Position = 0;
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad makes the bitmap read all its pixels during EndInit, so it stays usable
                // after the using block disposes the stream.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();

                _cdxImage.Source = bitmapImage;
            }

            _updateDialogTitle.Text = TrayConfigurationSettings.ProductNameWithRing;

            EnterCollectingStatusMode();
        }

        /// <summary>
        /// In this form, blank installer or what's-new locations hide their links, and the link
        /// labels keep their current text.
        /// </summary>
        public void UpdateData(string title, string installerLocation, string whatsNewLocation, string updateMessage, string customMessage)
        {
            DialogTitle = title;
            InstallerLocation = installerLocation;
            WhatsNewLocation = whatsNewLocation;
            UpdateMessage = updateMessage;
            CustomMessage = customMessage;
        }

        /// <summary>
        /// This form also sets the link labels. Each link is shown only when both its label and its
        /// URL are non-blank; otherwise the link is hidden and its stored URL keeps its previous
        /// value.
        /// </summary>
        public void UpdateData(string title, string downloadButtonLabel, string installerLocation, string additionalInformationLabel, string additionalInformationLocation, string updateMessage, string customMessage)
        {
            DialogTitle = title;

            SetDownloadButton(downloadButtonLabel, installerLocation);
            SetAdditionalInformationButton(additionalInformationLabel, additionalInformationLocation);

            UpdateMessage = updateMessage;
            CustomMessage = customMessage;
        }

        public string DialogTitle
        {
            get
            {
                return _updateDialogTitle.Text.ToString(CultureInfo.CurrentUICulture);
            }
            set
            {
                _updateDialogTitle.Text = value;
            }
        }

        public string InstallerLocation
        {
            get
            {
                return this.installerLocation;
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    this.installerLocation = value;
                    _installPageLink.Visibility = Visibility.Visible;
                }
                else
                {
                    // A blank value is stored as an empty string and hides the link.
                    this.installerLocation = string.Empty;
                    _installPageLink.Visibility = Visibility.Collapsed;
                }
            }
        }

        public void SetDownloadButton(string buttonLabel, string buttonUrl)
        {
            if (string.IsNullOrWhiteSpace(buttonLabel) ||
                string.IsNullOrWhiteSpace(buttonUrl))
            {
                _installPageLink.Visibility = Visibility.Collapsed;
                return;
            }

            this.installerLocation = buttonUrl;
            _installPageButton.Text = buttonLabel;
            _installPageLink.Visibility = Visibility.Visible;
        }

        public string WhatsNewLocation
        {
            get
            {
                return this.whatsNewLocation;
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    this.whatsNewLocation = value;
                    _whatsNewPageLink.Visibility = Visibility.Visible;
                }
                else
                {
                    _whatsNewPageLink.Visibility = Visibility.Collapsed;
                }
            }
        }

        public void SetAdditionalInformationButton(string buttonLabel, string buttonUrl)
        {
            if (string.IsNullOrWhiteSpace(buttonLabel) ||
                string.IsNullOrWhiteSpace(buttonUrl))
            {
                _whatsNewPageLink.Visibility = Visibility.Collapsed;
                return;
            }

            this.whatsNewLocation = buttonUrl;
            _whatsNewPageButton.Text = buttonLabel;
            _whatsNewPageLink.Visibility = Visibility.Visible;
        }


        public string UpdateMessage
        {
            get
            {
                return _updateMessage.Text;
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    _updateMessage.Text = value;
                    _updateMessage.Visibility = Visibility.Visible;
                }
                else
                {
                    _updateMessage.Text = string.Empty;
                    _updateMessage.Visibility = Visibility.Collapsed;
                }
            }
        }

        public string CustomMessage
        {
            get
            {
                return _customMessage.Text;
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    _customMessage.Text = value;
                    _customMessage.Visibility = Visibility.Visible;
                }
                else
                {
                    _customMessage.Text = string.Empty;
                    _customMessage.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Passes empty strings, so every link and message is hidden and only the checking title,
        /// formatted with the product name, remains.
        /// </summary>
        public void EnterCollectingStatusMode()
        {
            UpdateData(
                string.Format(CultureInfo.CurrentCulture, Properties.Resources.UpdateSoftwareDialog_CheckingForCDXUpdates, TrayConfigurationSettings.ProductNameWithRing),
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty);
        }

        /// <summary>
        /// Flushes pending rendering work through the dispatcher, then re-anchors the window in
        /// case layout changed its size.
        /// </summary>
        public void Refresh()
        {
            this.RefreshUiElement();

            PositionWindowAboveTrayIcons();
        }

        private void UpdateSoftwareDialog_StateChanged(object sender, EventArgs e)
        {
            PositionWindowAboveTrayIcons();
        }

        private void UpdateSoftwareDialog_LocationChanged(object sender, EventArgs e)
        {
            PositionWindowAboveTrayIcons();
        }

        private void UpdateSoftwareDialog_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            PositionWindowAboveTrayIcons();
        }

        private void UpdateSoftwareDialog_ContentRendered(object sender, EventArgs e)
        {
            PositionWindowAboveTrayIcons();
        }

        private void PositionWindowAboveTrayIcons()
        {
            // WorkArea excludes the taskbar, so the window's bottom-right corner meets the work
            // area's bottom-right corner. For example, a 1920x1040 work area and a 400x300 window
            // give Left 1520 and Top 740. Setting Left and Top raises LocationChanged, which calls
            // back here; that repeat computes the same values, so the cycle stops.
            var workArea = SystemParameters.WorkArea;
            Left = workArea.Right - Width;
            Top = workArea.Bottom - Height;
        }

        private void Download_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The navigation is started without being awaited, and the window closes right away.
            NavigateToUrl(this.installerLocation);
            Close();
        }

        private void WhatsNew_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Only an absolute URI is opened directly; any other text, such as a message with
            // embedded links, becomes the task dialog content.
            if (Uri.TryCreate(this.whatsNewLocation, UriKind.Absolute, out _))
            {
                NavigateToUrl(this.whatsNewLocation);
                return;
            }

            var taskDialog = new TaskDialog
            {
                WindowTitle = Melvitia.Branding.Properties.Resources.ProductName ?? string.Empty,
                AllowDialogCancellation = true,
                MainIcon = TaskDialogIcon.Information,
                EnableHyperlinks = true,
                Content = this.whatsNewLocation,
                Callback = (dialog, args, data) =>
                {
                    // Hyperlinks are enabled so that links in the content raise HyperlinkClicked,
                    // and the clicked target is launched with Process.Start; other notifications
                    // do nothing here.
                    if (args.Notification == TaskDialogNotification.HyperlinkClicked && !string.IsNullOrEmpty(args.Hyperlink))
                        Process.Start(args.Hyperlink);
                    return false;
                }
            };
            // The handle of this window is passed so the task dialog is shown over it as its
            // owner.
            taskDialog.Show(new WindowInteropHelper(this).Handle);
        }

        private void CloseLink_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private static void NavigateToUrl(string url)
        {
            UpdateUtilities.NavigateToUrlAsync(url);
        }
    }
}
