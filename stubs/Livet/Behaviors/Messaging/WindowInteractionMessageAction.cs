// Stand-in for Livet; not the real library.
using System.Windows;
using Livet.Messaging;
using Livet.Messaging.Windows;

namespace Livet.Behaviors.Messaging
{
    /// <summary>
    /// On a WindowActionMessage, closes, restores or minimizes the window that holds the view.
    /// </summary>
    public class WindowInteractionMessageAction : InteractionMessageAction
    {
        protected override void InvokeAction(InteractionMessage message)
        {
            if (!(message is WindowActionMessage windowActionMessage)) return;
            var window = Window.GetWindow(AssociatedObject);
            if (window == null) return;

            switch (windowActionMessage.Action)
            {
                case WindowAction.Close:
                    window.Close();
                    break;
                case WindowAction.Normal:
                    window.WindowState = WindowState.Normal;
                    break;
                case WindowAction.Minimize:
                    window.WindowState = WindowState.Minimized;
                    break;
            }
        }
    }
}
