// Stand-in for Autodesk.Weave.Wpf.Commands.RelayCommand<T> (the Weave WPF toolkit can't be had): a
// command that runs an action on its parameter, asked again whenever WPF requeries its commands.
using System;
using System.Windows.Input;

namespace Autodesk.Weave.Wpf.Commands
{
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool>? _canExecute;

        public RelayCommand(Action<T> execute, Func<T, bool>? canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute((T)parameter);

        public void Execute(object parameter) => _execute((T)parameter);

        /// <summary>Asks WPF to query the commands' state again.</summary>
        public void NotifyCanExecuteChanged() => CommandManager.InvalidateRequerySuggested();
    }
}
