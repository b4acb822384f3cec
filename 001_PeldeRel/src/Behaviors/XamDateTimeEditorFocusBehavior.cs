/*
 * Selects the whole text of an Infragistics XamDateTimeEditor each time it raises GotFocus, so
 * typing replaces the current value instead of inserting into it.
 */
using Infragistics.Windows.Editors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace PeldeRel.Behaviors
{
    public class XamDateTimeEditorFocusBehavior : Behavior<XamDateTimeEditor>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.GotFocus += AssociatedObject_GotFocus;
        }

        private void AssociatedObject_GotFocus(object sender, RoutedEventArgs e)
        {
            AssociatedObject.SelectionStart = 0;
            // Selection starts at 0 and spans Text.Length characters, so a 10-character text gives
            // start 0 and length 10.
            AssociatedObject.SelectionLength = AssociatedObject.Text.Length;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.GotFocus -= AssociatedObject_GotFocus;
            base.OnDetaching();
        }
    }
}
