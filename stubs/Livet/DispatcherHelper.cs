// Stand-in for Livet; not the real library.
using System.Windows.Threading;

namespace Livet
{
    /// <summary>
    /// Holds the UI thread's dispatcher (set at start-up).
    /// </summary>
    public static class DispatcherHelper
    {
        public static Dispatcher UIDispatcher { get; set; }
    }
}
