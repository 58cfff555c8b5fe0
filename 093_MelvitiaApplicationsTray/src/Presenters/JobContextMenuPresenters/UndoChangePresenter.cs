/*
 * Handles the undo job command. It sets no dialog and no VisibilityModifier; after the command
 * runs, a failed undo is reported to the user through the injected interactive handler on the UI
 * thread.
 */
using System;
using System.Windows;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.JobCommands;

namespace Melvitia.Applications.Tray.Presenters.JobContextMenuPresenters
{
    internal class UndoChangePresenter : IJobContextMenuPresenter
    {
        private readonly IUserInterfaceContext _userInterfaceContext;
        private readonly Melvitia.Server.Core.IInteractive _interactiveHandler;

        public UndoChangePresenter(
            IUserInterfaceContext userInterfaceContext, 
            Melvitia.Server.Core.IInteractive interactiveHandler)
        {
            _userInterfaceContext = userInterfaceContext;
            _interactiveHandler = interactiveHandler;

            DisplayUiFunction = null;
            PostExecutionAction = CheckForUndoFailure;
            VisibilityModifier = null;
        }
        
        public JobCommandId JobCommandId
        {
            get { return JobCommandId.Undo; }
        }

        public Func<object, object> DisplayUiFunction { get; }
        public Action<object> PostExecutionAction { get; }
        public Func<bool> VisibilityModifier { get; }

        private void CheckForUndoFailure(object undoResult)
        {
            // A warning appears only for a boolean false; true, null or any result that is not a
            // bool shows nothing.
            if (undoResult is bool undoSucceeded)
            {
                if (!undoSucceeded)
                {
                    // The message is raised through the context's UI-thread dispatch, so this
                    // method can be called from whichever thread delivers the undo result.
                    _userInterfaceContext.ExecuteOnUIThread(
                        () => 
                        {
                            _interactiveHandler.ShowMessage(
                                IntPtr.Zero,
                                Resources.Undo_MessageBoxCaption_Failed,
                                Resources.Undo_MessageBoxContent_Failed,
                                true,
                                IconOption.Warning);
                        });
                }
            }
        }
    }
}
