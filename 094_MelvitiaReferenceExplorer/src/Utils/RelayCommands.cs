using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Autodesk.Extensions;

namespace Melvitia.ReferenceExplorer.Utils
{
    /// <summary>
    /// Base class for all command implementations which should be used via MVVM to create a <see cref="ICommand"/> inside a view model class. It
    /// utilizes Delegates to execute command logic and provides an interface to control if that command can be executed.
    /// </summary>
    internal abstract class RelayCommandBase : ICommand
    {
        /// <summary>
        /// Delegate which is called whenever somebody manually asks for the command to explore if it can be executed or not
        /// (A manual check is triggered via <see cref="ICommand.CanExecute(object)"/>).
        /// </summary>
        /// <param name="parameter">Parameter which can be passed along with the command execution via
        ///  <see cref="ICommand.CanExecute(object)"/>. Provide an input here to make the command flexible.</param>
        /// <returns>True if the command can be executed, otherwise false</returns>
        public delegate bool CommandOnCanExecute(object parameter);

        /// <summary>
        /// Event which gets triggered when the results from a <see cref="CanExecute(object)"/> call change, which may invoke the command.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// This is captured on the thread that constructs the command, so commands must be created
        /// where a SynchronizationContext exists, such as the UI thread.
        /// </summary>
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;
        private readonly CommandOnCanExecute _canExecute;

        /// <summary>
        /// Constructor which can be called by child classes to register the CanExecute function.
        /// </summary>
        /// <param name="onCanExecuteMethod">Function which is called via <see cref="CanExecute(object)"/> when somebody asks if the command can be executed</param>
        protected RelayCommandBase(CommandOnCanExecute onCanExecuteMethod = null)
        {
            // Construction fails when there is no context, because UpdateCanExecute needs one to
            // post to.
            Check.IsNotNull(_synchronizationContext, nameof(_synchronizationContext));
            _canExecute = onCanExecuteMethod;
        }

        /// <summary>
        /// Will pose an invoke to the GUI thread which will trigger again a check if the command is active or not (<see cref="CanExecute(object)"/>).
        /// This will give any view (binding it with its UI elements) a chance to update the according UI element state
        /// if the command can be executed or not.
        /// </summary>
        public void UpdateCanExecute()
        {
            // Post queues the event asynchronously, so UpdateCanExecute may be called from any
            // thread and the handlers run on the captured context.
            _synchronizationContext.Post(o => { CanExecuteChanged?.Invoke(this, EventArgs.Empty); }, null);
        }

        public bool CanExecute(object parameter)
        {
            // When no CanExecute delegate is supplied, the command can always be executed.
            return _canExecute?.Invoke(parameter) ?? true;
        }

        public abstract void Execute(object parameter);
    }

    /// <summary>
    /// Class which adds an <see cref="CommandOnExecuteAsync"/> to run a command logic via MVVM.
    /// </summary>
    internal class RelayCommandAsync : RelayCommandBase
    {
        /// <summary>
        /// Delegate which runs a task and takes one parameter as input
        /// </summary>
        /// <param name="parameter">Any input which can be passed when calling <see cref="ICommand.Execute(object)"/>. The command can cast this
        ///  input to any expected type</param>
        /// <returns>Task</returns>
        public delegate Task CommandOnExecuteAsync(object parameter);

        private readonly CommandOnExecuteAsync _executeAsync;
        
        /// <summary>
        /// Standard constructor which creates a <see cref="ICommand"/> that can run asynchronously
        /// </summary>
        /// <param name="onExecuteMethodAsync">Callable function which executes the logic when the command is called</param>
        /// <param name="onCanExecuteMethod">Callable function which checks a <see cref="ICommand"/> if it can be executed or not</param>
        public RelayCommandAsync(CommandOnExecuteAsync onExecuteMethodAsync, CommandOnCanExecute onCanExecuteMethod = null) : base(onCanExecuteMethod)
        {
            _executeAsync = onExecuteMethodAsync;
        }

        /// <summary>
        /// Will be called by framework when a RelayCommand is called
        /// </summary>
        /// <param name="parameter">Passed on to the command logic</param>
        public override async void Execute(object parameter)
        {
            // ConfigureAwait(false) lets any continuation run off the UI thread.
            await _executeAsync(parameter).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Class which adds an <see cref="CommandOnExecute"/> to run command logic via MVVM.
    /// </summary>
    internal class RelayCommand : RelayCommandBase
    {
        /// <summary>
        /// Command logic
        /// </summary>
        /// <param name="parameter">Any input which can be passed when calling <see cref="ICommand.Execute(object)"/>. The command can cast this
        ///  input to any expected type</param>
        public delegate void CommandOnExecute(object parameter);

        private readonly CommandOnExecute _execute;

        /// <summary>
        /// Standard constructor which creates a <see cref="ICommand"/> that can run on the UI thread
        /// </summary>
        /// <param name="onExecuteMethod">Callable function which executes the logic when the command is called</param>
        /// <param name="onCanExecuteMethod">Callable function which checks a <see cref="ICommand"/> if it can be executed or not</param>
        public RelayCommand(CommandOnExecute onExecuteMethod, CommandOnCanExecute onCanExecuteMethod = null) : base(onCanExecuteMethod)
        {
            _execute = onExecuteMethod;
        }

        /// <summary>
        /// Will be called by framework when a RelayCommand is called
        /// </summary>
        /// <param name="parameter">Passed on to the command logic</param>
        public override void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
