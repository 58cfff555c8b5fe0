/*
 * Runs the sign-in dialog sequence when the questions object allows it. A change of signed-in user
 * is handled first: sync is stopped, the switch is confirmed, and subscriptions are reset. The
 * welcome dialog follows, then the first-run subscription list import. Project selection is shown
 * only when the import queued nothing. _hasUserChanged carries the result of a confirmed switch to
 * the project selection dialog and is cleared once that dialog is shown.
 */
using System;
using System.Threading.Tasks;
using Melvitia.Applications.Tray.Presenters;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Core.SubscriptionManager;
using Autodesk.Extensions;

namespace Melvitia.Applications.Tray.Workflows
{
    internal sealed class SignInWorkflow : ISignInWorkflow
    {
        private readonly ISignInWorkflowQuestions _signInWorkflowQuestions;
        private readonly IProjectSelectionPresenter _projectSelectionPresenter;
        private readonly IWelcomeDialogPresenter _welcomeDialogPresenter;
        private readonly ISubscriptionManager  _subscriptionManager;
        private readonly ISignInWorkflowSettings _settings;
        private readonly IUserContextSwitchPresenter _userContextSwitchPresenter;
        private readonly IProjectSubscriptionImportLauncher _projectSubscriptionImportLauncher;
        /// <summary>
        /// Set only after a confirmed user switch and reset; consumed by the next project selection
        /// dialog.
        /// </summary>
        private bool _hasUserChanged;
        public SignInWorkflow(ISignInWorkflowQuestions signInWorkflowQuestions, IProjectSelectionPresenter projectSelectionPresenter, ISubscriptionManager subscriptionManager, IWelcomeDialogPresenter welcomeDialogPresenter, ISignInWorkflowSettings settings, IUserContextSwitchPresenter userContextSwitchPresenter, IProjectSubscriptionImportLauncher projectSubscriptionImportLauncher)
        {
            Check.IsNotNull(signInWorkflowQuestions, nameof(signInWorkflowQuestions));
            Check.IsNotNull(projectSelectionPresenter, nameof(projectSelectionPresenter));
            Check.IsNotNull(welcomeDialogPresenter, nameof(welcomeDialogPresenter));
            Check.IsNotNull(subscriptionManager, nameof(subscriptionManager));
            Check.IsNotNull(settings, nameof(settings));
            Check.IsNotNull(userContextSwitchPresenter, nameof(userContextSwitchPresenter));

            _signInWorkflowQuestions = signInWorkflowQuestions;
            _projectSelectionPresenter = projectSelectionPresenter;
            _welcomeDialogPresenter = welcomeDialogPresenter;
            _subscriptionManager = subscriptionManager;
            _settings = settings;
            _userContextSwitchPresenter = userContextSwitchPresenter;
            _projectSubscriptionImportLauncher = projectSubscriptionImportLauncher;
        }

        /// <summary>
        /// The result is shouldContinue: false when the workflow is skipped or the user declines
        /// the switch, true otherwise, whether or not the import queued jobs.
        /// </summary>
        public async Task<bool> ExecuteWorkflow(ISignInWorkflowLauncherCallback taskProcessingCallback)
        {
            if (!_signInWorkflowQuestions.ShouldExecuteWorkflow())
            {
                return false;
            }

            bool shouldContinue = await ShowExistingProjectsFromAnotherUserDialog(taskProcessingCallback);
            // The import runs when the welcome dialog returns true. In automation runs
            // ShowWelcomeDialog returns false, but the import still runs, even when shouldContinue
            // is false.
            bool subscriptionsImported = ShowWelcomeDialog(shouldContinue) || _settings.IsRunningAutomations;

            // Import the project subscription list after the welcome dialog has been dismissed.
            if (subscriptionsImported)
            {
                subscriptionsImported = await ImportProjectSubscriptionsAsync();
            }

            // When the import queued jobs, project selection is skipped.
            if (subscriptionsImported)
            {
                return shouldContinue;
            }

            // Reached when the import was not run or queued nothing; the method returns without a
            // dialog if shouldContinue is false.
            ShowSelectProjectsDialog(shouldContinue);
            return shouldContinue;
        }

        internal async Task<bool> ShowExistingProjectsFromAnotherUserDialog(ISignInWorkflowLauncherCallback? taskProcessingCallback)
        {
            // The same user as before needs no reset, so the flow continues.
            if (!_signInWorkflowQuestions.HasLoggedInUserChanged())
            {
                return true;
            }

            // All sync is stopped before the switch dialog is shown.
            await _subscriptionManager.StopAllSyncAsync();
            var switchResult = _userContextSwitchPresenter.Show();
            // A null result from the dialog is treated the same as declining.
            if (!(switchResult ?? false))
            {
                return false;
            }

            // Reset user's subscriptions. reset method will then issue a subscription update on the subManager
            var resetTask = _subscriptionManager.ResetAsync();
            // The callback receives the reset task before it is awaited, so the caller can track
            // it while it runs.
            taskProcessingCallback?.ProcessTask(resetTask);
            await resetTask.ConfigureAwait(false);

            // Cleared after the reset completes.
            _settings.LastKnownUserId = String.Empty;
            _hasUserChanged = true;
            return true;
        }

        internal bool ShowWelcomeDialog(bool shouldContinue)
        {
            if (!shouldContinue || _settings.IsRunningAutomations)
            {
                return false;
            }

            // Returns whatever the welcome presenter reports; it is not shown when continuing is
            // refused or in automation runs.
            return _welcomeDialogPresenter.Show();
        }

        /// <summary>
        /// Imports the first-run project subscription list (per-user first, then the
        /// machine-wide Program Data list for new users).
        /// </summary>
        /// <returns>True when project subscription jobs were queued (the sign-in dialogs are skipped).</returns>
        internal Task<bool> ImportProjectSubscriptionsAsync()
        {
            return _projectSubscriptionImportLauncher.ImportProjectSubscriptionsAsync();
        }

        /// <summary>
        /// This should not be used, the business logic is calling ShowSelectProjectsDialog(bool shouldContinue) that is more restrictive
        /// Keeping the method, in case we decide to display the dialog for any other command/event
        /// </summary>
        public void ShowSelectProjectsDialog()
        {
            // Passing true leaves ShouldShowProjectSelection as the only gate.
            ShowSelectProjectsDialog(true);
        }

        internal void ShowSelectProjectsDialog(bool shouldContinue)
        {
            if (!shouldContinue || !_signInWorkflowQuestions.ShouldShowProjectSelection())
            {
                return;
            }

            // The flag is reset after showing, so later calls without another switch pass false.
            _projectSelectionPresenter.Show(false, _hasUserChanged);
            _hasUserChanged = false;
        }

        /// <summary>
        /// Close all dialogs - if we are currently showing any
        /// </summary>
        public void CloseAllDialogs()
        {
            // All three presenters are closed whether or not each is showing.
            _welcomeDialogPresenter.Close();
            _projectSelectionPresenter.Close();
            _userContextSwitchPresenter.Close();
        }
    }
}
