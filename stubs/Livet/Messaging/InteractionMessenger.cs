// Stand-in for Livet; not the real library.
using System;

namespace Livet.Messaging
{
    /// <summary>
    /// Carries a view model's messages to the InteractionMessageTriggers bound to it.
    /// </summary>
    public class InteractionMessenger
    {
        public event EventHandler<InteractionMessageRaisedEventArgs> Raised;

        /// <summary>
        /// Hands the message to every listening trigger and returns when they are done
        /// (after a modal window opened for it has closed).
        /// </summary>
        public void Raise(InteractionMessage message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            Raised?.Invoke(this, new InteractionMessageRaisedEventArgs(message));
        }
    }

    public class InteractionMessageRaisedEventArgs : EventArgs
    {
        public InteractionMessageRaisedEventArgs(InteractionMessage message)
        {
            Message = message;
        }

        public InteractionMessage Message { get; }
    }
}
