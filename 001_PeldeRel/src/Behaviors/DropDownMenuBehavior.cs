/*
 * Lets XAML attach a ContextMenu to a ToggleButton so it acts as a drop-down button. Setting the
 * attached property places the menu above the button and ties the button's checked state to
 * whether the menu is open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace PeldeRel.Behaviors
{
    public static class DropDownMenuBehavior
    {
        public static readonly DependencyProperty DropDownMenuProperty =
            DependencyProperty.RegisterAttached("DropDownMenu", typeof(ContextMenu), typeof(DropDownMenuBehavior),
               new PropertyMetadata(null, OnDropDownMenuChanged));

        private static void OnDropDownMenuChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var toggleButton = sender as ToggleButton;
            // Owners that are not ToggleButtons, and null menus, are ignored, so clearing the
            // property leaves any earlier binding and placement in place.
            if (toggleButton == null)
            {
                return;
            }

            var contextMenu = e.NewValue as ContextMenu;
            if (contextMenu == null)
            {
                return;
            }

            // メニューの開き方を設定
            contextMenu.Placement = PlacementMode.Top;
            contextMenu.PlacementTarget = toggleButton;

            // ドロップダウンメニューのバインド
            toggleButton.SetBinding(
                ToggleButton.IsCheckedProperty,
                new Binding("IsOpen") { Source = contextMenu });
        }

        public static void SetDropDownMenu(ToggleButton button, ContextMenu dropDownMenu)
        {
            button.SetValue(DropDownMenuProperty, dropDownMenu);
        }

        public static ContextMenu GetDropDownMenu(ToggleButton button)
        {
            return button.GetValue(DropDownMenuProperty) as ContextMenu;
        }
    }
}
