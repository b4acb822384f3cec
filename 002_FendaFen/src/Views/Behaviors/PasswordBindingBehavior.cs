/*
 * Keeps a PasswordBox's text and a bindable Password property in step, two-way by default.
 * OnAttached seeds the box and subscribes, typing flows back through PasswordBox_PasswordChanged,
 * and bound changes flow in through OnPasswordChanged. Each side compares before writing, so the
 * echo of a write stops there.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace FendaFen.Views.Behaviors
{
    /// <summary>
    /// PasswordBox の入力を ViewModel のプロパティと双方向に結び付けるビヘイビア
    /// </summary>
    public class PasswordBindingBehavior : Behavior<PasswordBox>
    {
        /// <summary>
        /// パスワード
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register("Password", typeof(string), typeof(PasswordBindingBehavior),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // A null bound value shows as an empty box.
            AssociatedObject.Password = Password ?? string.Empty;
            AssociatedObject.PasswordChanged += PasswordBox_PasswordChanged;
        }

        protected override void OnDetaching()
        {
            // Without this, a detached behavior would keep receiving the box's edits.
            AssociatedObject.PasswordChanged -= PasswordBox_PasswordChanged;
            base.OnDetaching();
        }

        /// <summary>
        /// 入力を ViewModel へ
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // When OnPasswordChanged has just set the box, the values match and nothing is written
            // back.
            if (Password != AssociatedObject.Password)
            {
                Password = AssociatedObject.Password;
            }
        }

        /// <summary>
        /// ViewModel の値を PasswordBox へ
        /// </summary>
        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (PasswordBindingBehavior)d;
            var box = behavior.AssociatedObject;
            // Before attachment the box is null, and OnAttached copies the value later. Null
            // counts as empty, so a null value leaves an empty box untouched.
            if (box != null && box.Password != ((string)e.NewValue ?? string.Empty))
            {
                box.Password = (string)e.NewValue ?? string.Empty;
            }
        }
    }
}
