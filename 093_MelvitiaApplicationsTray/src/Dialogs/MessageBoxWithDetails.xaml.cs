/*
 * Builds an error dialog from a message, a caption and detail text. It uses the system error icon
 * as its main image and the product icon as the window icon, logs the message and details as a
 * usage event, and sets DialogResult to true when its button is clicked.
 */
using System.Windows;
using System.Windows.Media;
using Melvitia.Branding.Properties;
using Melvitia.Common.Utilities;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Applications.Tray.Dialogs
{
    public partial class MessageBoxWithDetails
    {
        public MessageBoxWithDetails(string messageText, string caption, string detailText)
        {
            InitializeComponent();
            // Int32Rect.Empty converts the whole icon to a WPF BitmapSource.
            ImageSource warningImage = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                System.Drawing.SystemIcons.Error.Handle, System.Windows.Int32Rect.Empty,
                System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            mainIcon.Source = warningImage;
            message.Text = messageText;
            Title = caption;
            // "this." is needed because the detailText parameter hides the element of the same
            // name.
            this.detailText.Text = detailText;
            ImageSource productIcon = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                Utilities.ProductIcon.Get().Handle, System.Windows.Int32Rect.Empty,
                System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            Icon = productIcon;
            
            Logging.Logger?.Log(Autodesk.Common.Logging.LogType.Usage,
                Tags.Ux,
                null,
                "MessageBox shown: {MessageText}\nDetails:{DetailText}",
                messageText, detailText);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult also closes the window when it was shown with ShowDialog.
            DialogResult = true;
        }
    }
}
