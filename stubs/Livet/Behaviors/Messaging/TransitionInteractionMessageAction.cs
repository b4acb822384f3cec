// Stand-in for Livet; not the real library.
using System;
using System.Windows;
using System.Windows.Interop;
using Livet.Messaging;

namespace Livet.Behaviors.Messaging
{
    /// <summary>
    /// On a TransitionMessage, creates a window of WindowType with the message's view model as
    /// DataContext, owned by the view's window. Modal shows it with ShowDialog, so the view model's
    /// Raise returns after the window has closed; Normal shows it and returns at once.
    /// </summary>
    public class TransitionInteractionMessageAction : InteractionMessageAction
    {
        public static readonly DependencyProperty WindowTypeProperty =
            DependencyProperty.Register("WindowType", typeof(Type), typeof(TransitionInteractionMessageAction));

        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode", typeof(TransitionMode), typeof(TransitionInteractionMessageAction),
                new PropertyMetadata(TransitionMode.Modal));

        public Type WindowType
        {
            get { return (Type)GetValue(WindowTypeProperty); }
            set { SetValue(WindowTypeProperty, value); }
        }

        public TransitionMode Mode
        {
            get { return (TransitionMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        protected override void InvokeAction(InteractionMessage message)
        {
            if (!(message is TransitionMessage transitionMessage)) return;
            if (WindowType == null || !typeof(Window).IsAssignableFrom(WindowType))
                throw new InvalidOperationException("TransitionInteractionMessageAction.WindowType must be a Window type.");

            var window = (Window)Activator.CreateInstance(WindowType);
            if (transitionMessage.TransitionViewModel != null)
            {
                window.DataContext = transitionMessage.TransitionViewModel;
            }
            var owner = Window.GetWindow(AssociatedObject);
            if (owner != null && owner != window && new WindowInteropHelper(owner).Handle != IntPtr.Zero)
            {
                window.Owner = owner;
            }

            if (Mode == TransitionMode.Modal)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }
    }
}
