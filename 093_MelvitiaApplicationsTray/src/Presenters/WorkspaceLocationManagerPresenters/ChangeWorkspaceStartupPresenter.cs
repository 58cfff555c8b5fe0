/*
 * At startup, asks the location manager to process any pending workspace change and turns the
 * outcome into at most one dialog. NotChangingWorkspaceLocation shows nothing. An invalid existing
 * or pending workspace shows an error and then throws ExitException. Any other failure shows a
 * warning that the existing workspace stays in use, and when IsAdminOverride is set that warning
 * is wrapped in an administrator instruction block. Success shows separate wording for user and
 * admin-override cases. Failure text is built from converter templates whose {0} receives
 * PendingWorkspaceLocation.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Applications.Tray.Dialogs;
using Melvitia.Server.Core.Exceptions;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Melvitia.Applications.Tray.Presenters.WorkspaceLocationManagerPresenters
{
    sealed class ChangeWorkspaceStartupPresenter : IChangeWorkspaceStartupPresenter
    {
        /// <summary>
        /// Passed unformatted to every message this class shows.
        /// </summary>
        private const string _workspaceChangeHelpLink = "https://help.vendor.example/view/CONNECT/{0}/?guid=CHANGE-WORKSPACE";

        private readonly IWorkspaceLocationManager _workspaceLocationManager;
        private readonly IGenericDialogPresenter _dialogPresenter;
        private readonly IWorkspaceLocationResultConverter _resultConverter;

        public ChangeWorkspaceStartupPresenter(IWorkspaceLocationManager workspaceLocationManager, IGenericDialogPresenter genericDialogPresenter, IWorkspaceLocationResultConverter resultConverter)
        {
            Check.IsNotNull(workspaceLocationManager, nameof(workspaceLocationManager));
            Check.IsNotNull(genericDialogPresenter, nameof(genericDialogPresenter));
            Check.IsNotNull(resultConverter, nameof(resultConverter));
            _workspaceLocationManager = workspaceLocationManager;
            _dialogPresenter = genericDialogPresenter;
            _resultConverter = resultConverter;
        }

        public async Task AttemptWorkspaceChangeIfPendingAtStartupAsync(bool hasPendingActions, bool isOffline)
        {
            // The whole change is attempted inside the manager. This method only reacts to the
            // returned result code.
            var result = await _workspaceLocationManager.ProcessWorkspaceLocationChangeIfNecessaryAsync(hasPendingActions, isOffline).ConfigureAwait(false);
            if (result.WorkspaceLocationManagerResult == WorkspaceLocationChangeResultEnum.NotChangingWorkspaceLocation)
            {
                return;
            }

            // ShowFatalStartupErrorAndThrow always throws, so these two codes never reach the
            // success and failure branches below.
            if (result.WorkspaceLocationManagerResult == WorkspaceLocationChangeResultEnum.InvalidExistingWorkspace || result.WorkspaceLocationManagerResult == WorkspaceLocationChangeResultEnum.InvalidPendingWorkspace)
            {
                ShowFatalStartupErrorAndThrow(result);
            }

            if (result.WorkspaceLocationManagerResult != WorkspaceLocationChangeResultEnum.Success)
            {
                ShowStartupFailureMessage(result);
            }
            else
            {
                ShowStartupSuccessMessage();
            }
        }

        private void ShowFatalStartupErrorAndThrow(WorkspaceLocationChangeResult result)
        {
            string messageText = _resultConverter.ConvertResultToUserTextString(result.WorkspaceLocationManagerResult);
            var subtitle = _resultConverter.ConvertResultToSubtitleString(result.WorkspaceLocationManagerResult);
            string title = _resultConverter.ConvertResultToTitleString(result.WorkspaceLocationManagerResult);
            ShowMessage(title, subtitle, messageText, IconOption.Error);
            // The exception message prefers the converter's body text and falls back to the
            // subtitle when that is null.
            throw new ExitException(messageText ?? subtitle, false);
        }

        private void ShowStartupFailureMessage(WorkspaceLocationChangeResult result)
        {
            // WorkspaceLocationIsManagedAndAlreadyHasCorrectData always gets the plain warning,
            // even under admin override. Every other failure gets the instruction block when
            // IsAdminOverride is true.
            if(_workspaceLocationManager.IsAdminOverride && result.WorkspaceLocationManagerResult != WorkspaceLocationChangeResultEnum.WorkspaceLocationIsManagedAndAlreadyHasCorrectData)
            {
                ShowStartupWarningWithAdminOverrideInstructions(result);
            }
            else
            {
                ShowStartupWarning(result);
            }
        }

        private void ShowStartupWarningWithAdminOverrideInstructions(WorkspaceLocationChangeResult result)
        {
            string targetMessageText = "";
            // For WorkspaceLocationIsManagedAndHasAnExistingWorkspace the template comes from the
            // result's GenericErrorMessage rather than the converter. This is the same choice
            // ShowStartupWarning makes.
            string template = result.WorkspaceLocationManagerResult == WorkspaceLocationChangeResultEnum.WorkspaceLocationIsManagedAndHasAnExistingWorkspace ? 
                result.GenericErrorMessage : _resultConverter.ConvertResultToUserTextString(result.WorkspaceLocationManagerResult);
            
            var subtitle = _resultConverter.ConvertResultToSubtitleString(result.WorkspaceLocationManagerResult);
            if (template != null)
            {
                // The failure text has {0} filled with the pending location and is placed after
                // the failure subtitle and a blank line. Without a template, only the subtitle is
                // used.
                targetMessageText = string.Format(CultureInfo.CurrentCulture, template, this._workspaceLocationManager.PendingWorkspaceLocation);
                targetMessageText = subtitle + "\n\n" + targetMessageText;
            }
            else
            {
                targetMessageText = subtitle;
            }
            // The title, subtitle and body are now taken from the
            // AdminChangeWorkspaceLocationInstructions code. The failure's own subtitle therefore
            // appears only inside targetMessageText.
            string title = _resultConverter.ConvertResultToTitleString(WorkspaceLocationChangeResultEnum.AdminChangeWorkspaceLocationInstructions);
            subtitle = _resultConverter.ConvertResultToSubtitleString(WorkspaceLocationChangeResultEnum.AdminChangeWorkspaceLocationInstructions);
            string messageText = _resultConverter.ConvertResultToUserTextString(WorkspaceLocationChangeResultEnum.AdminChangeWorkspaceLocationInstructions);
            string instructionsText = string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorkspaceManagerAdminChangeInstructionsAdditionalText, targetMessageText);
            // The final body is the instruction text, a blank line, the additional text wrapping
            // the failure details, a blank line, and the continue-using line with the product
            // name.
            messageText = messageText + "\n\n" + instructionsText + "\n\n" + string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorkspaceManagerContinueUsingExistingWorkspace, Branding.Properties.Resources.ProductNameShort);
            ShowMessage(title, subtitle, messageText, IconOption.Warning);
        }

        private void ShowStartupWarning(WorkspaceLocationChangeResult result)
        {
            string messageText = "";
            string title = _resultConverter.ConvertResultToTitleString(result.WorkspaceLocationManagerResult);
            string template = result.WorkspaceLocationManagerResult == WorkspaceLocationChangeResultEnum.WorkspaceLocationIsManagedAndHasAnExistingWorkspace ? result.GenericErrorMessage : _resultConverter.ConvertResultToUserTextString(result.WorkspaceLocationManagerResult);
            if (template != null)
            {
                // The failure template's {0} receives the pending workspace location.
                messageText = string.Format(CultureInfo.CurrentCulture, template, this._workspaceLocationManager.PendingWorkspaceLocation);
                string continueUsingExistingWorkspaceMessage = string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorkspaceManagerContinueUsingExistingWorkspace, Branding.Properties.Resources.ProductNameShort);
                // This format combines the failure text and the continue-using line into one body.
                messageText = string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorkspaceManagerContinueUsingExistingWorkspaceFormat, messageText, continueUsingExistingWorkspaceMessage);
            }
            else
            {
                // With no template, the body is only the continue-using line, so the user still
                // learns the existing workspace remains.
                messageText = string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorkspaceManagerContinueUsingExistingWorkspace, Branding.Properties.Resources.ProductNameShort);
            }

            var subtitle = _resultConverter.ConvertResultToSubtitleString(result.WorkspaceLocationManagerResult);
            ShowMessage(title, subtitle, messageText, IconOption.Warning);
        }

        private void ShowStartupSuccessMessage()
        {
            // IsAdminOverride chooses between the admin wording, which names the workspace path,
            // and the fixed user wording.
            if (this._workspaceLocationManager.IsAdminOverride)
            {
                ShowSuccess_Admin();
            }
            else
            {
                ShowSuccess_User();
            }
        }

        private void ShowSuccess_User()
        {
            ShowMessage(Properties.Resources.WorkspaceManagerNewLocationSuccessTitle, Properties.Resources.WorkspaceManagerSuccessfulChangeSubtitle, Properties.Resources.WorkspaceManagerSuccessfulChangeText, IconOption.Success);
        }

        private void ShowSuccess_Admin()
        {
            // The admin success text takes the short product name as {0} and the manager's current
            // WorkspacePath as {1}.
            string messageText = string.Format(CultureInfo.CurrentCulture, Properties.Resources.WorkspaceManagerSuccessfulChangeAdminText, Branding.Properties.Resources.ProductNameShort, this._workspaceLocationManager.WorkspacePath);
            ShowMessage(Properties.Resources.WorkspaceManagerNewLocationSuccessTitle, Properties.Resources.WorkspaceManagerSuccessfulChangeAdminSubtitle, messageText, IconOption.Success);
        }

        private void ShowMessage(string title, string subtitle, string messageText, IconOption icon)
        {
            _dialogPresenter.ShowMessage(title, subtitle, messageText, _workspaceChangeHelpLink);
        }
    }
}
