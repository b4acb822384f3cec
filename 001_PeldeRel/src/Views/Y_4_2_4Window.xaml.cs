/*
 * UserControl code-behind with two constructors: the parameterless one joins ExportMenu to this
 * control's name scope, while the one taking a PeldeRelWindow only stores it and skips that step.
 */
using PeldeRel.Infrastructures;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_4_2_4Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_4_2_4Window : UserControl
    {
        /// <summary>
        /// Null unless the second constructor set it.
        /// </summary>
        private PeldeRelWindow ks;

        public Y_4_2_4Window()
        {
            InitializeComponent();
            // ContextMenuのNameScopeをそのWindow上のスコープに変更して
            // ビューモデル側からタグ名を使って検索できるようにする
            NameScope.SetNameScope(ExportMenu, NameScope.GetNameScope(this));
        }

        public Y_4_2_4Window(PeldeRelWindow bw)
        {
            InitializeComponent();
            this.ks = bw;
        }
    }
}
