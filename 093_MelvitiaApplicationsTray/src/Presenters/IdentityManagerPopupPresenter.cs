/*
 * Handles Identity Manager start-up for the tray. A polling loop gives the start-up check a fixed
 * number of tries. If every try fails, a failure message whose only button carries the Shutdown
 * label is shown, followed by a troubleshooting help page. The message box is built on the calling
 * thread and shown on the UI thread.
 */
using System.Globalization;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Applications.Tray.SingleSignOn;

namespace Melvitia.Applications.Tray.Presenters
{
    internal class IdentityManagerPopupPresenter : IIdentityManagerPopupPresenter
    {
        private readonly IUserInterfaceContext _uiContext;
        private readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;
        private readonly IShowUrlCommandFactory _showUrlCommandFactory;

        public IdentityManagerPopupPresenter(IUserInterfaceContext uiContext,
                                               IMessageBoxBuilderFactory messageBoxBuilderFactory,
                                               IShowUrlCommandFactory showUrlCommandFactory)
        {
            Check.IsNotNull(uiContext, nameof(uiContext));
            Check.IsNotNull(messageBoxBuilderFactory, nameof(messageBoxBuilderFactory));
            Check.IsNotNull(showUrlCommandFactory, nameof(showUrlCommandFactory));

            _uiContext = uiContext;
            _messageBoxBuilderFactory = messageBoxBuilderFactory;
            _showUrlCommandFactory = showUrlCommandFactory;
        }

        public void ShowInitializationFailedMessage()
        {
            // Subtitle and text both take the product name and the Identity Manager application
            // name, but in opposite orders to match their own placeholders.
            string? title = Properties.Resources.IdentityManagerPopup_InitFailedTitle;
            string? subtitle = string.Format(CultureInfo.CurrentUICulture, Properties.Resources.IdentityManagerPopup_InitFailedSubtitle,
                                        Melvitia.Branding.Properties.Resources.ProductNameShort,
                                        Properties.Resources.IdentityManagerPopup_IdentityManagerApplicationName);
            string? text = string.Format(CultureInfo.CurrentUICulture, Properties.Resources.IdentityManagerPopup_InitFailedText,
                                        Properties.Resources.IdentityManagerPopup_IdentityManagerApplicationName,
                                        Melvitia.Branding.Properties.Resources.ProductNameShort);

            // The window is built here, before the switch to the UI thread; only showing it
            // happens on the UI thread.
            IMessageBoxBuilder builder = _messageBoxBuilderFactory.Create().AddTitle(title).AddSubTitle(subtitle).AddText(text).BringToFrontOnShow().AddOkButton(OkButtonOptions);
            IWindow messageBox = builder.Build();

            _uiContext.ExecuteOnUIThread(() =>
            {
                messageBox.ShowDialog();
                // The help page opens only after the modal box has been dismissed.
                OpenIdentityManagerInitializationFailedHelpLink();
            });
        }

        /// <summary>
        /// Retries the product configuration once a second while the Identity Manager starts; if it
        /// never completes, the failure message is shown and the application must exit.
        /// </summary>
        public ManagedWebServiceInitializationResult ShowIdentityManagerInitializingDialog(System.Func<bool> tryComplete)
        {
            // With 30 attempts and a one-second sleep after each failed one, including the last, a
            // call that never succeeds blocks for about 30 seconds plus the time tryComplete
            // takes; success on the first try returns at once.
            for (int attempt = 0; attempt < InitializingAttempts; attempt++)
            {
                if (tryComplete())
                {
                    return ManagedWebServiceInitializationResult.SafeToContinue;
                }

                // The sleep blocks whichever thread called this method.
                System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(1));
            }

            ShowInitializationFailedMessage();
            return ManagedWebServiceInitializationResult.RequiresExit;
        }

        private const int InitializingAttempts = 30;

        private static void OkButtonOptions(MessageBoxBuilder.IOkButtonOptions okOptions)
        {
            // Relabels the OK button with the Shutdown resource string.
            okOptions.SetText(Resources.Shutdown);
        }

        private void OpenIdentityManagerInitializationFailedHelpLink()
        {
            // The URL is handed to the command factory as is, with its {0} placeholder and its
            // anchor.
            var url = "https://help.vendor.example/view/CONNECT/{0}/?guid=Trouble_Shooting_Desktop_Connector#identity-manager-not-installed";
            _showUrlCommandFactory.Create(url).Execute(null);
        }
    }
}
