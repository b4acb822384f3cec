/*
 * Loads this UserControl's XAML, gives the export context menu the control's name scope, and opens
 * a help popup when the help image is clicked.
 */
using PeldeRel.Controls;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PeldeRel.Views
{
    /// <summary>
    /// V_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class V_1Window : UserControl
    {
        public V_1Window()
        {
            // Must come before the next call, which reads the ExportMenu field and the name scope
            // that this loading assigns.
            InitializeComponent();
            // ContextMenuのNameScopeをそのWindow上のスコープに変更して
            // ビューモデル側からタグ名を使って検索できるようにする
            NameScope.SetNameScope(ExportMenu, NameScope.GetNameScope(this));
            
        }

        /// <summary>
        /// Only sets IsOpen to true; nothing in this class closes the popup again.
        /// </summary>
        private void HelpImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HelpPopup.IsOpen = true;
        }
    }
}
