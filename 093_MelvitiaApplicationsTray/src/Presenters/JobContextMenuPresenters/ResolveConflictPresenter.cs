/*
 * Handles the resolve-conflict job command in two steps. DisplayUi shows a modal dialog for a
 * ConflictResolution and hands back the view model's Resolve method without running it.
 * PostConflictResolutionAction then reports a SyncManipulationCompletionStatus passed to it. Every
 * message box goes through the user interface context's UI-thread dispatch, and VisibilityModifier
 * is left null.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Dialogs.ResolveConflicts;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Controls;
using Melvitia.Core;
using Melvitia.Core.ConflictManagement.ConflictResolutions;
using Melvitia.Core.JobCommands;

namespace Melvitia.Applications.Tray.Presenters.JobContextMenuPresenters
{
    internal class ResolveConflictPresenter : IJobContextMenuPresenter
    {
        private readonly IUserInterfaceContext _userInterfaceContext;
        private readonly IMessageBoxBuilderFactory _messageBoxBuilderFactory;

        public ResolveConflictPresenter(
            IUserInterfaceContext userInterfaceContext,
            IMessageBoxBuilderFactory messageBoxBuilderFactory)
        {
            Check.IsNotNull(userInterfaceContext, nameof(userInterfaceContext));
            Check.IsNotNull(messageBoxBuilderFactory, nameof(messageBoxBuilderFactory));

            _userInterfaceContext = userInterfaceContext;
            _messageBoxBuilderFactory = messageBoxBuilderFactory;

            // Both methods are bound here so that callers reach them through the interface
            // properties; DisplayUi is static, while PostConflictResolutionAction uses the
            // injected context and factory.
            DisplayUiFunction = DisplayUi;
            PostExecutionAction = PostConflictResolutionAction;
            VisibilityModifier = null;
        }

        public JobCommandId JobCommandId
        {
            get { return JobCommandId.ResolveConflict; }
        }

        public Func<object, object> DisplayUiFunction { get; }
        public Action<object> PostExecutionAction { get; }
        public Func<bool> VisibilityModifier { get; }

        /// <summary>
        /// Returns null when the parameter is not a ConflictResolution; otherwise it returns a Func
        /// that yields a Task of SyncManipulationCompletionStatus. No resolution is started inside
        /// this method.
        /// </summary>
        public static object DisplayUi(object parameter)
        {
            Func<Task<SyncManipulationCompletionStatus>> result = null;

            if (parameter is ConflictResolution resolution)
            {
                var conflictsViewModel =
                    new ResolveConflictsViewModel(resolution);

                var dialog = new ResolveConflictsDialog(conflictsViewModel);
                dialog.SetupWpfWindowToHostInWinforms();
                // ShowDialog blocks until the dialog closes, so the delegate below is taken only
                // once the user is done with it, whichever way the dialog was closed.
                dialog.ShowDialog();

                result = conflictsViewModel.Resolve;
            }

            return result;
        }

        public void PostConflictResolutionAction(object parameter)
        {
            // Any parameter that is not a SyncManipulationCompletionStatus is ignored and shows no
            // message.
            if (parameter is SyncManipulationCompletionStatus resolutionCompletionStatus)
            {
                if (resolutionCompletionStatus.Success)
                {
                    // A success with no message shows nothing.
                    if (resolutionCompletionStatus.Message != null)
                    {
                        _userInterfaceContext.ExecuteOnUIThread(() =>
                        {
                            MessageBox.Show(
                                resolutionCompletionStatus.Message,
                                Resources.ConflictResolution_MessageBoxCaption_Success,
                                MessageBoxButton.OK,
                                MessageBoxImage.None);
                        });
                    }
                }
                else
                {
                    // failure
                    if (resolutionCompletionStatus.Message != null)
                    {
                        // A failure that carries its own text uses the builder-based box with an
                        // error icon; the box is built on the calling thread and only shown on the
                        // UI thread.
                        var messageBox =
                            _messageBoxBuilderFactory.Create()
                                .AddTitle(
                                    Resources.ConflictResolution_MessageBoxCaption_Failed,
                                    o => o.SetIcon(Resources.Status___Error))
                                .AddText(resolutionCompletionStatus.Message)
                                .AddOkButton()
                                .Build();

                        _userInterfaceContext.ExecuteOnUIThread(messageBox.Show);
                    }
                    else
                    {
                        // A failure without text falls back to a generic resource message with the
                        // Hand icon.
                        _userInterfaceContext.ExecuteOnUIThread(() =>
                        {
                            MessageBox.Show(
                                Resources.ConflictResolution_MessageBoxText_UnknownFailure,
                                Resources.ConflictResolution_MessageBoxCaption_Failed,
                                MessageBoxButton.OK,
                                MessageBoxImage.Hand);
                        });
                    }
                }
            }
        }
    }
}
