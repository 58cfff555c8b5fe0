/*
 * Shows the product's about box. On load, HTML from a resource is put into an embedded WinForms
 * browser, and the assembly version and a formatted window title are filled in. Once the document
 * has loaded, clicks on it are caught. The clicked element, its parent or its grandparent is
 * searched for an href, which is opened with Process.Start. The linkOpened flag then cancels the
 * browser's own navigation for that click, so the page itself stays on the about text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Utilities;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Applications.Tray.Dialogs
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window
    {
        private const string _href = "href";
        /// <summary>
        /// Set by every document click so that the next Navigating event is cancelled; the
        /// Navigating handler clears it again.
        /// </summary>
        private bool linkOpened;

        public AboutDialog()
        {
            InitializeComponent();
        }

        private void AboutDialog_Loaded(object sender, RoutedEventArgs e)
        {
            using (var reader = new StringReader(Properties.Resources.About_Box))
            {
                string aboutText = reader.ReadToEnd();

                aboutBrowser.DocumentText = aboutText;
                // The click handler is only attached in DocumentCompleted, where Document is
                // checked for null before use.
                aboutBrowser.DocumentCompleted += AboutBrowser_DocumentCompleted;
                aboutBrowser.Navigating += aboutBrowser_Navigating;

            }

            aboutBoxLabel.Content = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            Title = string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.AboutBoxTitle, TrayConfigurationSettings.ProductNameWithRing);

            Logging.Logger?.Log(Autodesk.Common.Logging.LogType.Usage,
                Tags.Ux,
                null,
                "About dialog shown");
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void AboutBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (aboutBrowser.Document != null)
            {
                aboutBrowser.ScriptErrorsSuppressed = true;
                aboutBrowser.Document.Click += HtmlDoc_Click;
            }
        }

        private void HtmlDoc_Click(object sender, HtmlElementEventArgs e)
        {
            // The flag is set even when no href was found or nothing was started, so the next
            // navigation is cancelled either way.
            OpenHrefLink(aboutBrowser.Document.GetElementFromPoint(e.MousePosition));
            linkOpened = true;
        }

        private static void OpenHrefLink(HtmlElement element)
        {
            if (element != null)
            {
                string href = GetHrefHtmlElement(element);
                // Empty hrefs and any containing "about:" are not passed to Process.Start.
                if (string.IsNullOrEmpty(href) || href.Contains("about:"))
                {
                    return;
                }
                Process.Start(href);
            }
        }

        private static string GetHrefHtmlElement(HtmlElement element)
        {
            string href = "";
            // An element with no inner text gives an empty string. Otherwise the element, then its
            // parent, then its grandparent are tried, so a click on text nested up to two levels
            // inside an anchor still finds the anchor's href.
            if (element != null && !string.IsNullOrEmpty(element.InnerText))
            {
                href = GetHrefLink(element);
                if (string.IsNullOrEmpty(href))
                {
                    href = GetHrefLink(element.Parent);
                    if (string.IsNullOrEmpty(href))
                    {
                        href = GetHrefLink(element.Parent?.Parent);
                    }
                }
            }
            return href;
        }

        private static string GetHrefLink(HtmlElement element)
        {
            // A null element, such as a missing grandparent, gives an empty string rather than
            // null.
            return element?.GetAttribute(_href) ?? "";
        }

        private void aboutBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (linkOpened)
            {
                e.Cancel = true;
                linkOpened = false;
            }
        }
    }
}
