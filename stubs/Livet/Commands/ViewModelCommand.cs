// Stand-in for Livet; not the real library.
using System;
using System.Windows.Input;

namespace Livet.Commands
{
    /// <summary>
    /// A command without a parameter: runs an action, enabled while the optional function says so.
    /// </summary>
    public sealed class ViewModelCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public ViewModelCommand(Action execute) : this(execute, null) { }

        public ViewModelCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute()
        {
            _execute();
        }

        /// <summary>
        /// Tells the bound controls to ask CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CommandHelper.RaiseCanExecuteChanged(this, CanExecuteChanged);
        }

        bool ICommand.CanExecute(object parameter) => _canExecute == null || _canExecute();

        void ICommand.Execute(object parameter) => Execute();
    }
}
