// Stand-in for Livet; not the real library.
using System.Windows;
using System.Windows.Interactivity;
using Livet.Messaging;

namespace Livet.Behaviors.Messaging
{
    /// <summary>
    /// An action run by an InteractionMessageTrigger with the received message.
    /// </summary>
    public abstract class InteractionMessageAction<T> : TriggerAction<T> where T : DependencyObject
    {
        protected sealed override void Invoke(object parameter)
        {
            if (parameter is InteractionMessage message)
            {
                InvokeAction(message);
            }
        }

        protected abstract void InvokeAction(InteractionMessage message);
    }

    /// <summary>
    /// A message action for any element of a view.
    /// </summary>
    public abstract class InteractionMessageAction : InteractionMessageAction<FrameworkElement>
    {
    }
}
