/*
 * Base for commands whose work is a Task. Execute awaits ExecuteAsync inside an async void method,
 * so the caller returns before the task finishes. CanExecuteChanged is raised through a UI context
 * so that handlers run on the UI thread.
 */
using System;
using System.Threading.Tasks;

using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Wpf.Commands;

namespace Melvitia.Applications.Tray.Commands
{
    internal class AsyncCommand : IAsyncCommand
    {
        public virtual bool CanExecute(object parameter) => false;

        public async void Execute(object parameter) => await ExecuteAsync(parameter);

        public event EventHandler CanExecuteChanged;

        protected void RaiseCanExecuteChanged(IUserInterfaceContext uiContext)
        {
            uiContext.ExecuteOnUIThread(() => { CanExecuteChanged?.Invoke(this, EventArgs.Empty); });
        }

        public virtual Task ExecuteAsync(object parameter)
        {
            return Task.CompletedTask;
        }
    }
}
