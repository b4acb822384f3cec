/*
 * Two ICommand implementations that wrap delegates for binding. RelayCommand always runs its
 * action, while RelayCommand<T> casts the parameter to T and may consult a predicate. Both tie
 * CanExecuteChanged to CommandManager.RequerySuggested, so WPF re-queries them on input changes
 * instead of waiting for an explicit raise.
 */
using System;
using System.Windows.Input;

namespace PeldeRel.Infrastructures
{
    /// <summary>
    /// 処理を委譲するコマンド（引数なし）
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="execute">実行する処理</param>
        public RelayCommand(Action execute)
        {
            // A null action fails here at construction rather than when the command first runs.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // Always enabled; this command has no predicate to consult.
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }

    /// <summary>
    /// 処理を委譲するコマンド（引数あり）
    /// </summary>
    /// <typeparam name="T">コマンド引数の型</typeparam>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="execute">実行する処理</param>
        /// <param name="canExecute">実行できるかの判定（省略時は常に実行可）</param>
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            // A null predicate is allowed and means the command is always enabled.
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // When a predicate exists, the parameter is cast to T. A null parameter with a
            // value-type T throws NullReferenceException.
            return _canExecute == null || _canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            // The same cast applies here, so a parameter of another type throws
            // InvalidCastException.
            _execute((T)parameter);
        }
    }
}
