using System.Windows.Controls;

namespace PeldeRel.Views
{

    /// <summary>
    /// DWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class DWindow : UserControl
    {
        /// <summary>
        /// DWindowクラスのコンストラクタ
        /// </summary>
        public DWindow()
        {
            // Menu panel with no code-behind logic; all wiring comes from the XAML loaded here.
            InitializeComponent();
        }

    }

}
