// Stand-in for Livet; not the real library.
namespace Livet.Messaging.Windows
{
    /// <summary>
    /// Asks the view's window to close or change its state.
    /// </summary>
    public class WindowActionMessage : InteractionMessage
    {
        public WindowActionMessage(WindowAction action, string messageKey) : base(messageKey)
        {
            Action = action;
        }

        public WindowAction Action { get; }
    }

    public enum WindowAction
    {
        Close,
        Normal,
        Minimize,
    }
}
