/*
 * Root of the tray command hierarchy: an ICommand that does nothing and is disabled by default. It
 * raises CanExecuteChanged on the UI thread through the given context, so subclasses override only
 * what they use.
 */
using System;
using System.Windows.Input;

using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Commands
{
    internal class Command : ICommand
    {
        protected Command()
        {
        }

        public virtual bool CanExecute(object parameter) => false;

        public virtual void Execute(object parameter)
        {
        }

        public event EventHandler CanExecuteChanged;

        protected void RaiseCanExecuteChanged(IUserInterfaceContext uiContext)
        {
            uiContext.ExecuteOnUIThread(() => { CanExecuteChanged?.Invoke(this, EventArgs.Empty); });
        }
    }
}
