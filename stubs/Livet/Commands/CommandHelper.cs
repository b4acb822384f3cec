// Stand-in for Livet; not the real library.
using System;

namespace Livet.Commands
{
    internal static class CommandHelper
    {
        /// <summary>
        /// Fires CanExecuteChanged; from another thread it is posted to the UI dispatcher,
        /// since the buttons listening to it may only be touched there.
        /// </summary>
        internal static void RaiseCanExecuteChanged(object sender, EventHandler handler)
        {
            if (handler == null) return;
            var dispatcher = DispatcherHelper.UIDispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                handler(sender, EventArgs.Empty);
            }
            else
            {
                dispatcher.BeginInvoke(handler, sender, EventArgs.Empty);
            }
        }
    }
}
