// Stand-in for Livet; not the real library.
using System;
using System.Windows.Input;

namespace Livet.Commands
{
    /// <summary>
    /// A command with a parameter of type T: runs an action, enabled while the optional function says so.
    /// </summary>
    public sealed class ListenerCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<bool> _canExecute;

        public ListenerCommand(Action<T> execute) : this(execute, null) { }

        public ListenerCommand(Action<T> execute, Func<bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(T parameter)
        {
            _execute(parameter);
        }

        /// <summary>
        /// Tells the bound controls to ask CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CommandHelper.RaiseCanExecuteChanged(this, CanExecuteChanged);
        }

        bool ICommand.CanExecute(object parameter) => _canExecute == null || _canExecute();

        void ICommand.Execute(object parameter) => Execute((T)parameter);
    }
}
