/*
 * Redirects mouse-wheel input that lands inside an element. The tunneling preview is marked
 * handled so the element's inner parts never see it, and a new bubbling MouseWheel is raised
 * starting at the element so its ancestors can react.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace PeldeRel.Behaviors
{
    public sealed class IgnoreMouseWheelBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
            base.OnDetaching();
        }

        private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;

            // Device, timestamp and delta are copied so receivers see the same scroll amount.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            AssociatedObject.RaiseEvent(eventArg);
        }
    }
}
