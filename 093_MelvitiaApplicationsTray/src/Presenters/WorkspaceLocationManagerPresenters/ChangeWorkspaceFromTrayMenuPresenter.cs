/*
 * Handles a workspace relocation started from the tray menu. It first asks the location manager
 * whether a change is allowed at all, then asks the user to confirm. It then repeats a folder
 * picker until the manager accepts a folder through SetPendingWorkspaceLocationIfValidAsync or the
 * user gives up. Every dialog goes through the generic dialog presenter with the same help link.
 * The title, subtitle and body for each result code come from the result converter.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Melvitia.Applications.Tray.Presenters.WorkspaceLocationManagerPresenters
{
    class ChangeWorkspaceFromTrayMenuPresenter : IChangeWorkspaceFromTrayMenuPresenter
    {
        /// <summary>
        /// Passed unformatted, {0} included, to every message and OK/Cancel dialog this class
        /// shows.
        /// </summary>
        private const string _workspaceChangeHelpLink = "https://help.vendor.example/view/CONNECT/{0}/?guid=CHANGE-WORKSPACE";

        private readonly IWorkspaceLocationManager _workspaceLocationManager;
        private readonly IGenericDialogPresenter _dialogPresenter;
        private readonly IInteractive _interactive;
        private readonly IWorkspaceLocationResultConverter _resultConverter;

        public ChangeWorkspaceFromTrayMenuPresenter(IWorkspaceLocationManager workspaceLocationManager, IGenericDialogPresenter genericDialogPresenter, IUserInterfaceContext uiContext, IInteractive interactive, IWorkspaceLocationResultConverter resultConverter)
        {
            Check.IsNotNull(workspaceLocationManager, nameof(workspaceLocationManager));
            Check.IsNotNull(genericDialogPresenter, nameof(genericDialogPresenter));
            Check.IsNotNull(interactive, nameof(interactive));
            Check.IsNotNull(resultConverter, nameof(resultConverter));
            _workspaceLocationManager = workspaceLocationManager;
            _dialogPresenter = genericDialogPresenter;
            _interactive = interactive;
            _resultConverter = resultConverter;
        }

        public async Task ChangeWorkspaceAsync(bool hasPendingActions, bool isOffline)
        {
            // A null result means the change may go ahead. Any value is the reason it cannot, and
            // it is shown as a warning before returning.
            WorkspaceLocationChangeResultEnum? canNotChangeLocationResult = _workspaceLocationManager.CanChangeLocation(hasPendingActions, isOffline);
            if (canNotChangeLocationResult is WorkspaceLocationChangeResultEnum result)
            {
                this.ShowResult(result, IconOption.Warning);
                return;
            }

            // The initiate text's {0} placeholder receives the short product name.
            string text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorkspaceManagerInitiateText, Branding.Properties.Resources.ProductNameShort);
            // Cancelling the confirmation returns before any folder picker opens.
            if (!this.ShowOkCancelDialog(Properties.Resources.WorkspaceManagerInitiateTitle, Properties.Resources.WorkspaceManagerInitiateSubtitle, text))
            {
                return;
            }

            // Each pass shows one folder picker. The loop ends by returning when the picker is
            // cancelled or a retry is declined, or by breaking once a folder is accepted.
            while (true)
            {
                string userSelectedPath = _interactive.SelectFolder(IntPtr.Zero);
                // An empty string from SelectFolder is treated as the user cancelling the picker,
                // which ends the flow without any message.
                if (userSelectedPath == "")
                {
                    return;
                }

                // Because of ConfigureAwait(false), the code after this await, including later
                // dialog calls, is not bound to the caller's synchronization context.
                WorkspaceLocationChangeResult requestResult = await _workspaceLocationManager.SetPendingWorkspaceLocationIfValidAsync(userSelectedPath).ConfigureAwait(false);
                if (requestResult.WorkspaceLocationManagerResult != WorkspaceLocationChangeResultEnum.Success)
                {
                    // The OK button of the error dialog is relabelled to select another folder.
                    // Choosing it returns true and opens the picker again, while Cancel ends the
                    // flow.
                    bool shouldRetry = ShowPathSelectionErrorAndShouldReprompt(requestResult, userSelectedPath);
                    if (!shouldRetry)
                    {
                        return;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    break;
                }
            }

            // Reached only through the break, so only after the manager reported Success for a
            // selected folder.
            this.ShowResult(WorkspaceLocationChangeResultEnum.Success, IconOption.Success);
        }

        /// <summary>
        /// Looks up the body, subtitle and title for the result code, then passes them with the
        /// icon to ShowMessage.
        /// </summary>
        private void ShowResult(WorkspaceLocationChangeResultEnum result, IconOption icon)
        {
            string messageText = _resultConverter.ConvertResultToUserTextString(result);
            string subTitle = _resultConverter.ConvertResultToSubtitleString(result);
            string title = _resultConverter.ConvertResultToTitleString(result);
            ShowMessage(title, subTitle, messageText, icon);
        }

        private bool ShowPathSelectionErrorAndShouldReprompt(WorkspaceLocationChangeResult requestResult, string userSelectedPath)
        {
            // The converter's text for the code is preferred, with the result's
            // GenericErrorMessage used when it is null. For example, a template "{0} is not
            // usable" with path D:\Work gives "D:\Work is not usable". If both are null, the body
            // is empty.
            string template = _resultConverter.ConvertResultToUserTextString(requestResult.WorkspaceLocationManagerResult) ?? requestResult.GenericErrorMessage;
            var subtitle = _resultConverter.ConvertResultToSubtitleString(requestResult.WorkspaceLocationManagerResult);
            string message = template != null ? string.Format(CultureInfo.CurrentCulture, template, userSelectedPath) : "";
            return ShowOkCancelDialog(Properties.Resources.WorkspaceManagerUnableToChangeTitle, subtitle, message, Properties.Resources.WorkspaceManagerSelectAnotherFolder);
        }

        private void ShowMessage(string title, string subtitle, string messageText, IconOption icon)
        {
            _dialogPresenter.ShowMessage(title, subtitle, messageText, _workspaceChangeHelpLink);
        }

        /// <summary>
        /// A null okText leaves the OK label to the dialog presenter. The path-error dialog passes
        /// its own label.
        /// </summary>
        private bool ShowOkCancelDialog(string title, string subtitle, string text, string? okText = null)
        {
            return _dialogPresenter.ShowOkCancelDialog(title, subtitle, text, _workspaceChangeHelpLink, okText);
        }
    }
}
