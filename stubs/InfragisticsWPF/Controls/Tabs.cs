// Stand-in for Infragistics WPF (Windows.Controls): not the product. A tab control and a tab item
// with a close button that raises the bubbling Closing event.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Infragistics.Windows.Controls.Events;

namespace Infragistics.Windows.Controls
{
    public enum TabItemCloseButtonVisibility
    {
        Default,
        Visible,
        Hidden,
        Collapsed,
    }

    /// <summary>
    /// A tab item whose header shows a close button (<see cref="CloseButtonVisibility"/>). The button
    /// raises <see cref="ClosingEvent"/>, which bubbles to the tab control and the window; a handler
    /// may cancel it. Removing the tab is left to the handlers.
    /// </summary>
    public class TabItemEx : TabItem
    {
        public static readonly RoutedEvent ClosingEvent = EventManager.RegisterRoutedEvent(
            "Closing", RoutingStrategy.Bubble, typeof(EventHandler<TabClosingEventArgs>), typeof(TabItemEx));

        public static readonly DependencyProperty CloseButtonVisibilityProperty = DependencyProperty.Register(
            nameof(CloseButtonVisibility), typeof(TabItemCloseButtonVisibility), typeof(TabItemEx),
            new FrameworkPropertyMetadata(TabItemCloseButtonVisibility.Default));

        /// <summary>The command of the close button: closes the tab item it is raised in.</summary>
        public static readonly RoutedCommand CloseCommand = new RoutedCommand("Close", typeof(TabItemEx));

        private static readonly DataTemplate CloseableHeaderTemplate = CreateHeaderTemplate();

        static TabItemEx()
        {
            CommandManager.RegisterClassCommandBinding(typeof(TabItemEx), new CommandBinding(
                CloseCommand,
                (s, e) => { ((TabItemEx)s).Close(); e.Handled = true; },
                (s, e) => { e.CanExecute = true; e.Handled = true; }));
        }

        public TabItemEx()
        {
            HeaderTemplate = CloseableHeaderTemplate;
        }

        public event EventHandler<TabClosingEventArgs> Closing
        {
            add { AddHandler(ClosingEvent, value); }
            remove { RemoveHandler(ClosingEvent, value); }
        }

        public static void AddClosingHandler(DependencyObject element, EventHandler<TabClosingEventArgs> handler)
            => ((UIElement)element).AddHandler(ClosingEvent, handler);

        public static void RemoveClosingHandler(DependencyObject element, EventHandler<TabClosingEventArgs> handler)
            => ((UIElement)element).RemoveHandler(ClosingEvent, handler);

        public TabItemCloseButtonVisibility CloseButtonVisibility
        {
            get { return (TabItemCloseButtonVisibility)GetValue(CloseButtonVisibilityProperty); }
            set { SetValue(CloseButtonVisibilityProperty, value); }
        }

        /// <summary>Raises Closing; returns false when a handler cancelled it.</summary>
        internal bool Close()
        {
            var args = new TabClosingEventArgs(ClosingEvent, this);
            RaiseEvent(args);
            return !args.Cancel;
        }

        /// <summary>Header: the header content with a close button after it.</summary>
        private static DataTemplate CreateHeaderTemplate()
        {
            var panel = new FrameworkElementFactory(typeof(DockPanel));

            var button = new FrameworkElementFactory(typeof(Button));
            button.SetValue(DockPanel.DockProperty, Dock.Right);
            button.SetValue(ContentControl.ContentProperty, "×");
            button.SetValue(FrameworkElement.MarginProperty, new Thickness(6, 0, 0, 0));
            button.SetValue(Control.PaddingProperty, new Thickness(2, 0, 2, 0));
            button.SetValue(UIElement.FocusableProperty, false);
            button.SetValue(System.Windows.Controls.Primitives.ButtonBase.CommandProperty, CloseCommand);
            button.SetBinding(UIElement.VisibilityProperty, new Binding(nameof(CloseButtonVisibility))
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(TabItemEx), 1),
                Converter = new CloseButtonVisibilityConverter(),
            });
            panel.AppendChild(button);

            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetBinding(ContentPresenter.ContentProperty, new Binding());
            panel.AppendChild(content);

            return new DataTemplate { VisualTree = panel };
        }

        private sealed class CloseButtonVisibilityConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                switch (value as TabItemCloseButtonVisibility?)
                {
                    case TabItemCloseButtonVisibility.Visible:
                        return Visibility.Visible;
                    case TabItemCloseButtonVisibility.Hidden:
                        return Visibility.Hidden;
                    default:
                        return Visibility.Collapsed;
                }
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
                => throw new NotSupportedException();
        }
    }

    /// <summary>A tab control whose generated containers are <see cref="TabItemEx"/>.</summary>
    public class XamTabControl : TabControl
    {
        protected override DependencyObject GetContainerForItemOverride() => new TabItemEx();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is TabItem;
    }
}

namespace Infragistics.Windows.Controls.Events
{
    /// <summary>Data of <see cref="TabItemEx.ClosingEvent"/>: the closing tab is the OriginalSource.</summary>
    public class TabClosingEventArgs : RoutedEventArgs
    {
        public TabClosingEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }

        public bool Cancel { get; set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((EventHandler<TabClosingEventArgs>)genericHandler)(genericTarget, this);
        }
    }

    public class ExecutedCommandEventArgs : RoutedEventArgs
    {
    }
}
