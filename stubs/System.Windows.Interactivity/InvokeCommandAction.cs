// Stand-in for System.Windows.Interactivity (Blend SDK); not the real library.
using System.Windows.Input;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Runs Command with CommandParameter when it can execute. Without a CommandParameter the
    /// trigger's parameter (the event's arguments) is passed, so e.g. a Closing command gets
    /// the CancelEventArgs.
    /// </summary>
    public sealed class InvokeCommandAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(InvokeCommandAction));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            var command = Command;
            if (command == null) return;
            var commandParameter = ReadLocalValue(CommandParameterProperty) == DependencyProperty.UnsetValue
                ? parameter
                : CommandParameter;
            if (command.CanExecute(commandParameter))
            {
                command.Execute(commandParameter);
            }
        }
    }
}
