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
        private InteractionMessenger _messenger;

        /// <summary>
        /// The messenger whose messages the view's InteractionMessageTriggers receive.
        /// </summary>
        public InteractionMessenger Messenger
        {
            get { return _messenger ?? (_messenger = new InteractionMessenger()); }
            set { _messenger = value; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }
}
