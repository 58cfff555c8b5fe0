/*
 * Base for commands that can always run. CanExecute is always true, and CanExecuteChanged handlers
 * are discarded because the answer never changes.
 */
using System;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Wpf
{
    internal abstract class ExecuteOnlyCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public abstract void Execute(object parameter);
    }
}
