/*
 * Provides a Button that can report whether a menu is expanded through the bindable IsMenuExpanded
 * dependency property, which defaults to false. The static constructor overrides the default style
 * key, so WPF looks for a style keyed by MenuExpansionButton rather than using Button's default
 * style.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Controls
{
    /// <summary>
    /// メニュー展開ボタンを表すクラスです。
    /// </summary>
    public class MenuExpansionButton : Button
    {
        /// <summary>
        /// IsMenuExpanded プロパティを表します。
        /// </summary>
        public static readonly DependencyProperty IsMenuExpandedProperty =
            DependencyProperty.Register(
                "IsMenuExpanded",
                typeof(bool),
                typeof(MenuExpansionButton),
                new FrameworkPropertyMetadata());

        /// <summary>
        /// クラスのインスタンスが初めて参照されるときにこのクラスのすべての静的フィールドを初期化すリ、静的なクラス コンストラクターを初期化します 。
        /// </summary>
        static MenuExpansionButton()
        {
            // This runs once for the type, and each instance then resolves its default template
            // from the MenuExpansionButton style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MenuExpansionButton), new FrameworkPropertyMetadata(typeof(MenuExpansionButton)));
        }


        /// <summary>
        /// メニューが展開されているかどうかの値を取得または設定します。
        /// </summary>
        [System.ComponentModel.Description("Indicates whether the menu is expanded or not.")]
        [System.ComponentModel.Category("Behavior")]
        public bool IsMenuExpanded
        {
            get { return (bool)this.GetValue(IsMenuExpandedProperty); }
            set { this.SetValue(IsMenuExpandedProperty, value); }
        }
    }
}
