using System;
using System.Windows.Input;

namespace Autodesk.PresentationCore.ComponentModel
{
    /// <summary>
    /// A command that runs a view model's method; without a can-execute check it is always enabled.
    /// WPF re-queries CanExecute whenever the command manager suggests it.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> m_Execute;
        private readonly Predicate<object> m_CanExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            m_Execute = execute ?? throw new ArgumentNullException(nameof(execute));
            m_CanExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => m_CanExecute == null || m_CanExecute(parameter);

        public void Execute(object parameter) => m_Execute(parameter);
    }
}
