// Stand-in for Livet; not the real library.
namespace Livet.Messaging
{
    /// <summary>
    /// Asks the view to open a window for the given view model.
    /// </summary>
    public class TransitionMessage : InteractionMessage
    {
        public TransitionMessage(ViewModel transitionViewModel, string messageKey) : base(messageKey)
        {
            TransitionViewModel = transitionViewModel;
        }

        /// <summary>
        /// The view model that becomes the new window's DataContext.
        /// </summary>
        public ViewModel TransitionViewModel { get; }
    }

    /// <summary>
    /// How TransitionInteractionMessageAction shows its window: Modal blocks until it closes.
    /// </summary>
    public enum TransitionMode
    {
        Normal,
        Modal,
    }
}
