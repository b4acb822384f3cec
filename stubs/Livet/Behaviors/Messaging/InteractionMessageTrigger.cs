// Stand-in for Livet; not the real library.
using System;
using System.Windows;
using System.Windows.Interactivity;
using Livet.Messaging;

namespace Livet.Behaviors.Messaging
{
    /// <summary>
    /// Receives the messages of Messenger (usually {Binding Messenger}) whose key is MessageKey and
    /// runs its actions with the message, on the view's thread; Raise waits until they are done.
    /// </summary>
    public class InteractionMessageTrigger : TriggerBase<FrameworkElement>
    {
        public static readonly DependencyProperty MessengerProperty =
            DependencyProperty.Register("Messenger", typeof(InteractionMessenger), typeof(InteractionMessageTrigger),
                new PropertyMetadata(null, (d, e) => ((InteractionMessageTrigger)d).Subscribe()));

        public static readonly DependencyProperty MessageKeyProperty =
            DependencyProperty.Register("MessageKey", typeof(string), typeof(InteractionMessageTrigger));

        private Subscription _subscription;

        public InteractionMessenger Messenger
        {
            get { return (InteractionMessenger)GetValue(MessengerProperty); }
            set { SetValue(MessengerProperty, value); }
        }

        public string MessageKey
        {
            get { return (string)GetValue(MessageKeyProperty); }
            set { SetValue(MessageKeyProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            Subscribe();
        }

        protected override void OnDetaching()
        {
            _subscription?.Dispose();
            _subscription = null;
            base.OnDetaching();
        }

        private void Subscribe()
        {
            _subscription?.Dispose();
            _subscription = null;
            var messenger = Messenger;
            if (AssociatedObject != null && messenger != null)
            {
                _subscription = new Subscription(messenger, this);
            }
        }

        private void OnMessageRaised(InteractionMessage message)
        {
            if (Dispatcher.CheckAccess())
            {
                Receive(message);
            }
            else
            {
                Dispatcher.Invoke(new Action(() => Receive(message)));
            }
        }

        private void Receive(InteractionMessage message)
        {
            if (AssociatedObject != null && message.MessageKey == MessageKey)
            {
                InvokeActions(message);
            }
        }

        /// <summary>
        /// The messenger holds this subscription, which holds the trigger weakly, so a view model
        /// does not keep its closed views alive.
        /// </summary>
        private sealed class Subscription : IDisposable
        {
            private readonly InteractionMessenger _messenger;
            private readonly WeakReference<InteractionMessageTrigger> _trigger;

            internal Subscription(InteractionMessenger messenger, InteractionMessageTrigger trigger)
            {
                _messenger = messenger;
                _trigger = new WeakReference<InteractionMessageTrigger>(trigger);
                _messenger.Raised += OnRaised;
            }

            private void OnRaised(object sender, InteractionMessageRaisedEventArgs e)
            {
                if (_trigger.TryGetTarget(out var trigger))
                {
                    trigger.OnMessageRaised(e.Message);
                }
                else
                {
                    Dispose();
                }
            }

            public void Dispose()
            {
                _messenger.Raised -= OnRaised;
            }
        }
    }
}
