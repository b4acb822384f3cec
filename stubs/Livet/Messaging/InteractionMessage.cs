// Stand-in for Livet; not the real library.
namespace Livet.Messaging
{
    /// <summary>
    /// A message from a view model to its view; the view's triggers with the same MessageKey receive it.
    /// </summary>
    public class InteractionMessage
    {
        public InteractionMessage(string messageKey)
        {
            MessageKey = messageKey;
        }

        public string MessageKey { get; }
    }
}
