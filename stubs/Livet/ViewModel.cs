// Stand-in for Livet; not the real library.
using System;
using Livet.Messaging;

namespace Livet
{
    /// <summary>
    /// Base of view models: a NotificationObject with a Messenger that its view listens to.
    /// </summary>
    public class ViewModel : NotificationObject, IDisposable
    {
        /// <summary>
        /// The messenger whose messages the view's InteractionMessageTriggers receive.
        /// </summary>
        public InteractionMessenger Messenger { get; } = new InteractionMessenger();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }
}
