using System;
using System.Windows.Input;

namespace SerilogViewer.WpfUtils
{
	/// <summary>
	/// A command that runs an action, enabled while the optional predicate holds. WPF asks again
	/// whenever the command manager suggests a requery.
	/// </summary>
	public class RelayCommand : ICommand
	{
		readonly Action _execute;
		readonly Func<bool>? _canExecute;

		public RelayCommand(Action execute, Func<bool>? canExecute = null)
		{
			_execute = execute ?? throw new ArgumentNullException(nameof(execute));
			_canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged
		{
			add => CommandManager.RequerySuggested += value;
			remove => CommandManager.RequerySuggested -= value;
		}

		public bool CanExecute(object parameter) => _canExecute == null || _canExecute();

		public void Execute(object parameter) => _execute();
	}
}
