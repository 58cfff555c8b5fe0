/*
 * Wraps another rendered command for the home-screen toolbar and forwards every property, event
 * and query to it unchanged. The only added behavior is in Execute: after the wrapped command
 * runs, it reports the command's id and job command id to the activity router under the source
 * label "HomeScreenToolbar". Callers that need the undecorated command can reach it through
 * RenderedCommand.
 */
using Melvitia.Applications.Tray.Interfaces;
using Melvitia.Core;
using Melvitia.Core.JobCommands;
using System;

namespace Melvitia.Applications.Tray.Commands
{
    class ActivityToolbarCommand : IRenderedCommand
    {
        private readonly IRenderedCommand _renderedCommand;
        private readonly IActivityCommandRouter _router;

        public ActivityToolbarCommand(IRenderedCommand renderedCommand, IActivityCommandRouter router)
        {
            _renderedCommand = renderedCommand;
            _router = router;
        }

        public IRenderedCommand RenderedCommand => this._renderedCommand;

        public CommandId Id => this._renderedCommand.Id;

        public JobCommandId JobCommandId => this._renderedCommand.JobCommandId;

        public bool IsCheckable => this._renderedCommand.IsCheckable;

        public string IconSource => this._renderedCommand.IconSource;

        /// <summary>
        /// Subscriptions go straight onto the wrapped command's event, so handlers see whatever
        /// sender the wrapped command raises with, not this wrapper.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => this._renderedCommand.CanExecuteChanged += value;
            remove => this._renderedCommand.CanExecuteChanged -= value;
        }

        public bool CanExecute(object parameter)
        {
            return this._renderedCommand.CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            this._renderedCommand.Execute(parameter);
            // The analytic is logged only after the wrapped Execute returns; if that call throws,
            // nothing is recorded.
            _router.LogExecuteCommandAnalytic(
                this._renderedCommand.Id.ToString(),
                this._renderedCommand.JobCommandId.ToString(),
                "HomeScreenToolbar"
            );
        }

        public bool GetChecked()
        {
            return this._renderedCommand.GetChecked();
        }

        public string GetName()
        {
            return this._renderedCommand.GetName();
        }

        public string GetToolbarDisplayName()
        {
            return this._renderedCommand.GetToolbarDisplayName();
        }

        public string GetToolbarToolTip()
        {
            return this._renderedCommand.GetToolbarToolTip();
        }

        public bool IsVisible()
        {
            return this._renderedCommand.IsVisible();
        }
    }
}
