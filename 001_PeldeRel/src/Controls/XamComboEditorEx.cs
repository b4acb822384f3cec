/*
 * A combo editor that raises SelectedItemChangedEx, which tells handlers whether a selection
 * change came from browsing the list: the drop-down open, Up or Down held, or a wheel turn. Input
 * overrides set and clear three flags for these sources. While the drop-down is open, per-item
 * changes raise nothing, and one event is raised on close. The wheel flag is cleared by the next
 * selection change or mouse move.
 */
using Infragistics.Windows.Editors;
using System.Windows;
using System.Windows.Input;

namespace PeldeRel.Controls
{
    class XamComboEditorEx : XamComboEditor
    {
        private bool _IsUpDownKey = false;
        private bool _IsDropDownOpen = false;
        private bool _IsWheel = false;
        private bool _IsListSelecting
        {
            // Example: a wheel turn over the closed editor sets _IsWheel, the resulting selection
            // change reports true, and that change then clears the flag.
            get { return _IsDropDownOpen || _IsUpDownKey || _IsWheel; }
        }
        public event SelectedItemChangedExEventHandler SelectedItemChangedEx;

        protected virtual void OnSelectedItemChangedEx(SelectedItemChangedExEventArgs e)
        {
            if (null != SelectedItemChangedEx)
            {
                SelectedItemChangedEx(this, e);
            }
        }

        protected override void OnDropDownClosed(RoutedEventArgs args)
        {
            // Raised before _IsDropDownOpen is cleared, so it reports list selection, with the
            // final item as both previous and current value.
            OnSelectedItemChangedEx(new SelectedItemChangedExEventArgs
            {
                previousValue = this.SelectedItem,
                currentValue = this.SelectedItem,
                IsListSelecting = _IsListSelecting
            });
            base.OnDropDownClosed(args);
            _IsDropDownOpen = false;
        }
        protected override void OnDropDownOpened(RoutedEventArgs args)
        {
            base.OnDropDownOpened(args);
            _IsDropDownOpen = true;
        }
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                    // Stays set from key press until key release, covering auto-repeated presses
                    // in between.
                    _IsUpDownKey = true;
                    break;
            }
        }
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                    _IsUpDownKey = false;
                    break;
            }
        }
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            _IsWheel = true;
            base.OnPreviewMouseWheel(e);
        }
        protected override void OnSelectedItemChanged(object previousValue, object currentValue)
        {
            // Changes made while browsing an open list are held back; the close handler reports
            // them.
            if (!_IsDropDownOpen)
            {
                OnSelectedItemChangedEx(new SelectedItemChangedExEventArgs
                {
                    previousValue = previousValue,
                    currentValue = currentValue,
                    IsListSelecting = _IsListSelecting
                });
            }
            base.OnSelectedItemChanged(previousValue, currentValue);
            // Cleared after the base call, so one wheel turn marks only the change it caused.
            _IsWheel = false;
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moving the mouse ends wheel mode even if the wheel produced no selection change.
            _IsWheel = false;
            base.OnMouseMove(e);
        }
    }
}
