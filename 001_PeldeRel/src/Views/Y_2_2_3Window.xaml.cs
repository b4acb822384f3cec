using PeldeRel.Infrastructures;
using System.Windows;
using System.Windows.Controls;

namespace PeldeRel.Views
{
    /// <summary>
    /// Y_2_2_3Window.xaml の相互作用ロジック
    /// </summary>
    public partial class Y_2_2_3Window : UserControl
    {
        private PeldeRelWindow ks;

        public Y_2_2_3Window()
        {
            InitializeComponent();
            NameScope.SetNameScope(ExportMenu, NameScope.GetNameScope(this));
        }

        /// <summary>
        /// This overload also sets up the export menu name scope, so named bindings inside that menu
        /// resolve.
        /// </summary>
        public Y_2_2_3Window(PeldeRelWindow bw)
        {
            InitializeComponent();
            NameScope.SetNameScope(ExportMenu, NameScope.GetNameScope(this));
            ks = bw;
        }
    }
}
