/*
 * Adapts job commands into rendered async commands for context menus. An optional presenter can
 * transform the job's UI parameter before execution, handle its result afterward and further
 * restrict visibility. A separator variant wraps the core separator job command and does nothing
 * when executed.
 */
using Melvitia.Applications.Tray.Presenters.JobContextMenuPresenters;
using Melvitia.Core.JobCommands;
using System;
using System.Threading.Tasks;

namespace Melvitia.Applications.Tray.Commands
{
    abstract class JobContextMenuCommandBase : RenderedAsyncCommand
    {
        /// <summary>
        /// Every instance shares CommandId.JobCommand, so entries differ only by the job command's
        /// title and the Id passed on here. A null jobCommand throws when Title is read.
        /// </summary>
        protected JobContextMenuCommandBase(IJobCommand jobCommand)
            : base(
                  CommandId.JobCommand,
                  jobCommand.Title,
                  RenderedCommandOptions.None,
                  null,
                  null,
                  null,
                  jobCommand.Id)
        {
        }
    }
    sealed class JobContextMenuCommand : JobContextMenuCommandBase
    {
        private readonly IJobCommand _jobCommand;
        private readonly IJobContextMenuPresenter _presenter;

        public JobContextMenuCommand(
            IJobCommand jobCommand,
            IJobContextMenuPresenter presenter)
            : base(jobCommand)
        {
            this._jobCommand = jobCommand;
            this._presenter = presenter;

            // Fixed at construction: a job command that does not run silently yields true.
            this.HideHomeScreenOnExecute = !jobCommand.ExecutesSilently;
        }

        public override async Task ExecuteAsync(object parameter)
        {
            if ( this._presenter != null)
            {
                object result;
                // With a display function, its output for DisplayUiParameter becomes the job's
                // argument; otherwise the job receives null. Either way, the result goes to
                // PostExecutionAction if one is set.
                if (this._presenter.DisplayUiFunction != null)
                {
                    var commandParamter = this._presenter.DisplayUiFunction(this._jobCommand.DisplayUiParameter);
                    result = await this._jobCommand.ExecuteAsync(commandParamter);
                }
                else
                {
                    result = await this._jobCommand.ExecuteAsync(null);
                }
                this._presenter.PostExecutionAction?.Invoke(result);
            }
            else
            {
                // Without a presenter, the job runs with null and its result is discarded.
                await this._jobCommand.ExecuteAsync(null);
            }
        }

        public override bool IsVisible()
        {
            if (this._jobCommand.IsVisible())
            {
                // A missing presenter or modifier yields null, which is not false, so only a
                // modifier returning false hides a job command that is itself visible.
                return this._presenter?.VisibilityModifier?.Invoke() != false;
            }

            return false;
        }

        /// <summary>
        /// Assumption: Since this command executes foreground (non-silent) commands, it should minimize the screen
        /// after executing a command.
        /// </summary>
        public bool HideHomeScreenOnExecute { get; }
    }

    sealed class SeparatorJobContextMenuCommand : JobContextMenuCommandBase
    {
        public SeparatorJobContextMenuCommand()
            : base(new Melvitia.Core.JobCommands.SeparatorCommand())
        {
        }

        public override Task ExecuteAsync(object parameter)
        {
            return Task.CompletedTask;
        }
    }
}
