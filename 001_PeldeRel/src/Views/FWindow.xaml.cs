using System.Windows.Controls;

namespace PeldeRel.Views
{

    /// <summary>
    /// FWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class FWindow : UserControl
    {
        /// <summary>
        /// FWindowクラスのコンストラクタ
        /// </summary>
        public FWindow()
        {
            // Menu panel with no code-behind logic; all wiring comes from the XAML loaded here.
            InitializeComponent();
        }

    }

}
