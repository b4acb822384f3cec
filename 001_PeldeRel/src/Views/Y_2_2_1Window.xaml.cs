using PeldeRel.Infrastructures;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_2_2_1Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_2_2_1Window : UserControl
    {
        private PeldeRelWindow ks;

        public Y_2_2_1Window()
        {
            InitializeComponent();
            NameScope.SetNameScope(ExportMenu, NameScope.GetNameScope(this));
        }

        /// <summary>
        /// This overload also sets up the export menu name scope and keeps a reference to the
        /// parent window.
        /// </summary>
        public Y_2_2_1Window(PeldeRelWindow bw)
        {
            InitializeComponent();
            NameScope.SetNameScope(ExportMenu, NameScope.GetNameScope(this));
            ks = bw;
        }
    }
}
