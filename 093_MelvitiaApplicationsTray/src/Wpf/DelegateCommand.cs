/*
 * Command that runs supplied delegates: an execute action and an optional can-execute predicate
 * that defaults to always true. The generic form casts the untyped ICommand parameter to T. The
 * non-generic form adapts parameterless delegates and ignores the parameter. CanExecuteChanged is
 * raised only when a caller invokes RaiseCanExecuteChanged.
 */
using Autodesk.Extensions;
using System;
using System.Windows.Input;

namespace Melvitia.Applications.Tray.Wpf
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Predicate<T> m_canExecuteFunction;
        private readonly Action<T> m_executeFunction;

        public DelegateCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action<T> execute, Predicate<T> canExecute)
        {
            Check.IsNotNull(execute, "execute");

            m_executeFunction = execute;
            m_canExecuteFunction = canExecute;
        }

        public bool CanExecute(T parameter)
        {
            if (m_canExecuteFunction == null)
                return true;

            return m_canExecuteFunction(parameter);
        }

        public void Execute(T parameter)
        {
            m_executeFunction(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler CanExecuteChanged;

        bool ICommand.CanExecute(object param)
        {
            // The cast throws when the parameter is not a T, and for a value-type T a null
            // parameter throws too.
            return CanExecute((T) param);
        }

        void ICommand.Execute(object param)
        {
            Execute((T) param);
        }
    }

    public sealed class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute)
            : base(ActionToActionObject(execute))
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
            : base(ActionToActionObject(execute), FuncBoolToPredicate(canExecute))
        {
        }

        public bool CanExecute()
        {
            // Passes itself only to satisfy the signature; the wrapped delegates ignore the
            // parameter.
            return CanExecute(this);
        }

        public void Execute()
        {
            Execute(this);
        }

        private static Action<object> ActionToActionObject(Action a)
        {
            return o =>
            {
                a();
            };
        }

        private static Predicate<object> FuncBoolToPredicate(Func<bool> f)
        {
            // A null function keeps the predicate null, so CanExecute stays true.
            if (f == null)
                return null;

            return o => f();
        }
    }
}
