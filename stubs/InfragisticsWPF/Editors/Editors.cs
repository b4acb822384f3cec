// Stand-in for Infragistics WPF (Editors): not the product. Value editors keep their Value and Text
// in dependency properties that bind; the combo editor keeps its items and selection. They draw
// nothing.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Editors
{
    /// <summary>The base of the editors: a value and its text.</summary>
    public class ValueEditor : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(object), typeof(ValueEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((ValueEditor)d).OnValueChanged(e.OldValue, e.NewValue)));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(ValueEditor),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>Keeps Text the value's text.</summary>
        protected virtual void OnValueChanged(object previousValue, object currentValue)
        {
            // Text here is only Convert.ToString of the value, with no mask or format applied, and
            // setting Text never changes Value; the product's editors keep the two in step both
            // ways.
            SetCurrentValue(TextProperty, Convert.ToString(currentValue) ?? string.Empty);
        }
    }

    /// <summary>An editor with a text selection.</summary>
    public class TextEditorBase : ValueEditor
    {
        public int SelectionStart { get; set; }
        public int SelectionLength { get; set; }
    }

    /// <summary>An editor whose input follows a mask (e.g. "-nnn.nn").</summary>
    public class XamMaskedEditor : TextEditorBase
    {
        /// <summary>
        /// The mask is stored but never applied to Text or to input in this stub.
        /// </summary>
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register(
            nameof(Mask), typeof(string), typeof(XamMaskedEditor), new FrameworkPropertyMetadata(string.Empty));

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }
    }

    public class XamNumericEditor : XamMaskedEditor
    {
    }

    public class XamDateTimeEditor : XamMaskedEditor
    {
    }

    /// <summary>A drop-down editor: its items, the selected item and the drop-down state.</summary>
    public class XamComboEditor : TextEditorBase
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(XamComboEditor), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(object), typeof(XamComboEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((XamComboEditor)d).OnSelectedItemChanged(e.OldValue, e.NewValue)));

        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(
            nameof(IsDropDownOpen), typeof(bool), typeof(XamComboEditor),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) =>
                {
                    var editor = (XamComboEditor)d;
                    if ((bool)e.NewValue)
                    {
                        editor.OnDropDownOpened(new RoutedEventArgs());
                    }
                    else
                    {
                        editor.OnDropDownClosed(new RoutedEventArgs());
                    }
                }));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        public static readonly RoutedEvent SelectedItemChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(SelectedItemChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(XamComboEditor));

        /// <summary>Raised when the selection changes.</summary>
        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged
        {
            add { AddHandler(SelectedItemChangedEvent, value); }
            remove { RemoveHandler(SelectedItemChangedEvent, value); }
        }

        /// <summary>The selection's position in the items, -1 for none.</summary>
        public int SelectedIndex
        {
            get
            {
                var index = 0;
                foreach (var item in ItemsSource ?? new object[0])
                {
                    if (Equals(item, SelectedItem)) return index;
                    index++;
                }
                return -1;
            }
            set
            {
                var index = 0;
                object selected = null;
                foreach (var item in ItemsSource ?? new object[0])
                {
                    if (index++ == value) selected = item;
                }
                SelectedItem = selected;
            }
        }

        /// <summary>
        /// Ignored in this stub: Text comes from Convert.ToString of the selected item, not from
        /// the member this path names as in the product.
        /// </summary>
        public string DisplayMemberPath { get; set; }

        protected virtual void OnDropDownOpened(RoutedEventArgs args)
        {
        }

        protected virtual void OnDropDownClosed(RoutedEventArgs args)
        {
        }

        /// <summary>Makes the selection the editor's value.</summary>
        protected virtual void OnSelectedItemChanged(object previousValue, object currentValue)
        {
            SetCurrentValue(ValueProperty, currentValue);
            RaiseEvent(new RoutedPropertyChangedEventArgs<object>(previousValue, currentValue, SelectedItemChangedEvent));
        }
    }
}
